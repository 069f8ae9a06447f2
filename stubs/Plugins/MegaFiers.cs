// Stand-in for the Mega Fiers mesh-deformation plug-in (the plug-in is not here): the morph keeps each channel's
// percent value so that it can be read back; no mesh is deformed.
using System.Collections.Generic;
using UnityEngine;

public class MegaMorph : MonoBehaviour
{
    /// <summary>The percent value of each channel, by channel index.</summary>
    public List<float> pers = new List<float>();

    public void SetPercent(int pChannel, float pValue)
    {
        while (pers.Count <= pChannel) {
            pers.Add(0f);
        }
        pers[pChannel] = pValue;
    }

    public float GetPercent(int pChannel)
    {
        return pChannel < pers.Count ? pers[pChannel] : 0f;
    }
}

public class MegaStretch : MonoBehaviour
{
    public float amount;
}

public class MegaModifyObject : MonoBehaviour
{
}
