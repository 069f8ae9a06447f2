// Stand-in for the look-at-target script (a small asset script, not here): the game only switches it off.
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
}
