/*
 * Atlas categories with explicit integer values, where None is the zero default.
 */
using UnityEngine;

public enum AtlasType
{
	None = 0,
	Ui=1 ,
	Prop=2 
	
} 
