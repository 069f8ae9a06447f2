/*
 * Selection modes for game animations: random, random distinct, or one by one.
 */
using UnityEngine;

public enum GameAnimsPlayMode 
{
	RandomNormal = 0,
	RandomDefferent=1,
	OneByOne = 2
}
