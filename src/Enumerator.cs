/// <summary>
/// Language and store platform identifiers, each numbered implicitly from zero.
/// </summary>
public enum TallenorLanguage
{
	English,
	ChineseSimplified,
	Japanese,
	Korean,
	ChineseTraditional
}
public enum TallenorPlatform
{
	Unknown,
	iOS,
	Amazon,
	GooglePlay,
	WP8
}
