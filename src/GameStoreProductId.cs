/// <summary>
/// SceneLimitation_Home has no store id, so its bundle identifier comes back empty.
/// </summary>
public enum GameStoreProductId
{
	Unlock_All,
	SceneLimitation_Dance,
	SceneLimitation_Spa,
	SceneLimitation_Photo,
	SceneLimitation_Home,
	Dresses,
	RemoveAds
}
