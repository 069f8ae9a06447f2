/*
 * Base for dance buttons. Subclasses call sendOnceScore, which raises the static sendScore event
 * with the score and the current mIsCanClick flag, but only if someone has subscribed.
 */
using System;
using UnityEngine;


public class DanceSceneButton : MonoBehaviour
{
    public static event Action<int,bool> sendScore;
    protected int mOnceScore;
    protected bool mIsCanClick;
    
    void Start()
    {
       
    }

    void Update()
    {

    }

    protected void sendOnceScore(int pOnceScore)
    {
        if (sendScore != null)
        {
            sendScore(pOnceScore,mIsCanClick);
        }
    }
}
