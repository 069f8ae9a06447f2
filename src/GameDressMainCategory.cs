/// <summary>
/// Five main dress categories numbered from zero, Dressup first, Skins last.
/// </summary>
public enum GameDressMainCategory
{
	Dressup,
	Makeup,
	Spa,
	Role,
	Skins
}
