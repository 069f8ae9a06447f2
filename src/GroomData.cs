/*
 * Plain data for a groom: prefab name, skin colour, object tag and name.
 */
using UnityEngine;

public class GroomData
{
	public string groomPerfab;
	public Color groomSkinColor;
	public string groomObjectTag;
	
	public string name;
}
