/*
 * Destroys its whole GameObject once continueTime seconds of game time, 1.5 by default, have
 * passed since Start.
 */
using UnityEngine;

public class PimpleUiSignAutoDestory : MonoBehaviour
{
    private float startTime;
    //痘痘标记存活时间
    public float continueTime = 1.5f;

    private void Start()
    {
        startTime = Time.time;
    }

    void Update()
    {
        if(Time.time-startTime >= continueTime)
        {
            Destroy(this.gameObject);
        }
    }
}
