/*
 * Dance scene variants, day or night, with explicit integer values.
 */
using UnityEngine;

public enum DanceSceneTypes 
{
	Day = 0, 
	Night = 1,
};
