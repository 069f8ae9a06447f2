/// <summary>
/// Two tutorials, Tutorial_1 set to zero and Tutorial_2 following at one.
/// </summary>
public enum GameTutorialType
{
	Tutorial_1 = 0,
	Tutorial_2
}
