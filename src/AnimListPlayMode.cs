/*
 * Ordering modes for playing a list of animations: once, looping, or random.
 */
using UnityEngine;

public enum AnimListPlayMode 
{	
	OneByOneOnce = 0,
	OneByOneCycle = 1,
	RandomList = 2
}
