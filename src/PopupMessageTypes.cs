/// <summary>
/// None is zero; eleven message kinds follow, msg_Empty first and msg_IdleTimeout last.
/// </summary>
public enum PopupMessageTypes
{
	None = 0,
	msg_Empty,
	msg_FirstFromCover,
	msg_FirstFromDance,
	msg_WinFromDance,
	msg_LoseFromDance,
	msg_Invitation,
	msg_FromDressup,
	msg_FromMakeup,
	msg_FromSpa,
	msg_FromHome,
	msg_IdleTimeout
}
