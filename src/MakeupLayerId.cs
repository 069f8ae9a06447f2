/// <summary>
/// Four makeup layer ids valued one to four; zero names no layer.
/// </summary>
public enum MakeupLayerId
{
	LayerId_LipGloss = 1,
	LayerId_Rouge = 2,
	LayerId_EyeShadow = 3,
	LayerId_EyeLine = 4
}
