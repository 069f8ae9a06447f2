/*
 * Unity component that tags a game object with an index and a role type.
 */
using UnityEngine;

public class RoleItemData : MonoBehaviour {
	
	public int index;
	
	public RoleTypes RoleType;
}
