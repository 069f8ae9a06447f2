// Stand-in for the window auto-yaw script (a UI helper script, not here): it holds the settings the game writes
// and reads; the game turns the character itself from uiCamera and yawAmount.
using UnityEngine;

public class WindowAutoYaw : MonoBehaviour
{
    public bool useDisable;
    public Camera uiCamera;
    public float yawAmount;
    public float xawAmount;
}
