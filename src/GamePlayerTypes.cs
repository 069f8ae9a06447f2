/// <summary>
/// None and NULL share zero; the four faces take one to four.
/// </summary>
public enum GamePlayerTypes
{
	None = 0,
	NULL = 0,
	Face1 = 1,
	Face2 = 2,
	Face3 = 3,
	Face4 = 4
}
