/// <summary>
/// None is zero; LipStick has no MakeupLayerId counterpart, and EyeLine is five here.
/// </summary>
public enum MakeupStepType
{
	None,
	LipGloss,
	Rouge,
	EyeShadow,
	LipStick,
	EyeLine
}
