/// <summary>
/// Background music tracks per game area, with Default as zero.
/// </summary>
public enum GameBgMusicType 
{
	Default = 0,
	CoverAndMap,
	Spa,
	DressupAndMakeup,
	Dance_Music,
	Dance_Entrance, 
	Dance_Select,
	Dance_Finished,
	PhotoAndRole,
	Wedding_Ceremony,
};
