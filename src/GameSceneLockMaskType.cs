/// <summary>
/// Picks what shows first over a locked scene: the lock or the mini store.
/// </summary>
public enum GameSceneLockMaskType
{
	ShowLockFirst,
	ShowMiniStoreFirst
}
