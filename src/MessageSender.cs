/// <summary>
/// Three message senders: Bride at zero, then Bridemaid and Groom.
/// </summary>
public enum MessageSender
{
	Bride,
	Bridemaid,
	Groom
}
