/*
 * Audio clip type with a single value, None, which is zero.
 */
using UnityEngine;

public enum GameAudioClipType
{ 
      None
}
