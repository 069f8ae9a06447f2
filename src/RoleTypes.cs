/// <summary>
/// Five role kinds valued zero to four, listed alphabetically by name.
/// </summary>
public enum RoleTypes
{
	BiZi,
	Lian,
	XiaBa,
	Yan,
	Zui
}
