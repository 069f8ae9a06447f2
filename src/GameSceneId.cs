/// <summary>
/// Non is zero, so the twelve scenes run from Main (1) to Store (12).
/// </summary>
public enum GameSceneId
{
	Non = 0,
	Main,
	Map,
	PlayerChoose,
	Spa,
	Makeup,
	Dress,
	Photo,
	Dance,
	GroomDress,
	Wedding,
	Role,
	Store
}
