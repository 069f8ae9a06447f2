/*
 * Replays the label's animation each time the label text changes. Start caches the initial text,
 * Update compares it every frame, and playback restarts only when the animation is not already
 * running.
 */
using UnityEngine;


public class DancePlayerScoreAddEffect : MonoBehaviour
{
    UILabel mUILabel;
    Animation mAnim;
    string mText;
    void Start()
    {
        mUILabel = this.transform.GetComponent<UILabel>();
        mAnim = this.transform.GetComponent<Animation>();
        if (mUILabel != null)
        {
            mText = mUILabel.text;
        }
    }

    void Update()
    {
        if (mUILabel != null && mText != mUILabel.text)
        {
            mText = mUILabel.text;
            PlayAnim();
        }
    }

    void PlayAnim()
    {
        if (!mAnim.isPlaying)
        {
            mAnim.Play();
        }
    }
}
