/// <summary>
/// Four groom dress kinds with explicit values zero through three.
/// </summary>
public enum GroomDreesType
{
	Groom0 = 0,
	Groom1 = 1,
	Groom2 = 2,
	Groom3 = 3
}
