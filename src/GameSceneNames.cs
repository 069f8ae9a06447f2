/// <summary>
/// None at zero, then three scene names valued one to three.
/// </summary>
public enum GameSceneNames
{
	None,
	DressUp,
	MakeUp,
	SPA
}
