/// <summary>
/// Two user groups; Default is 0, so an unset UserGroup is Default.
/// </summary>
public enum UserGroup
{
	Default,
	B
}
