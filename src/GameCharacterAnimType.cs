/// <summary>
/// Six character animation kinds, None at zero, then idle, dress and photo ones.
/// </summary>
public enum GameCharacterAnimType
{
	None,
	Common_Idle,
	Dress_Shang,
	Dress_Xia,
	Dress_Pos,
	Photo_SinglePos
}
