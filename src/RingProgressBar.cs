/*
 * Fills a ring sprite from 0 to 1 and raises RingProgressBarFinlshed when it is full, then stops.
 * It counts either elapsed time over five seconds or mStartNum, set from outside, over a total of
 * 5. Status lets callers pause or resume the counting.
 */
using UnityEngine;

public class RingProgressBar : MonoBehaviour {

    public GameObject ForeGround;

    public CountType mType;

    private float mUseTime = 5f;
    private float mStartTime = 0f;

    private float mAllNums = 5f;
    public float mStartNum = 0f;

    private UISprite mUISprite;

    private RingStatus mStatus = RingStatus.Work;

    public event RingProgressBarEventHandle RingProgressBarFinlshed;

    // Use this for initialization
	void Start () {
        mUISprite = ForeGround.GetComponent<UISprite>();
        mUISprite.type = UIBasicSprite.Type.Filled;
        // The foreground is forced to a Filled sprite starting empty, so fillAmount alone draws
        // the progress.
        mUISprite.fillAmount = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if (mStatus == RingStatus.Work)
        {
            switch (mType)
            {
                case CountType.TimeCount:

                    if (mStartTime < mUseTime)
                    {
                        mStartTime += Time.deltaTime;
                        // For example, 2.5 seconds in gives a fill of 0.5. The clamp makes the
                        // last frame reach exactly 1, so the finish check below can match.
                        float tTimeFill = (mStartTime / mUseTime);
                        if (tTimeFill > 1f)
                        {
                            tTimeFill = 1f;
                        }
                        mUISprite.fillAmount = tTimeFill;

                        // The event fires at most once per run because the status changes to Stop
                        // right after it.
                        if (mUISprite.fillAmount == 1f)
                        {

                            if (RingProgressBarFinlshed != null)
                            {
                                RingProgressBarFinlshed();
                            }
                            mStatus = RingStatus.Stop;
                        }
                    }

                    break;
                case CountType.NumCount:
                    // For example, an mStartNum of 3 gives 0.6; at 5 or more the ring is full.
                    float tCountFill = (mStartNum / mAllNums);
                    if (tCountFill >= 1f)
                    {
                        tCountFill = 1f;
                    }
                    mUISprite.fillAmount = tCountFill;

                    if (mUISprite.fillAmount == 1f)
                    {

                        if (RingProgressBarFinlshed != null)
                        {
                            RingProgressBarFinlshed();
                        }
                        mStatus = RingStatus.Stop;
                    }
                    break;
            }
        }

    }

    public RingStatus Status
    { 
        // Setting Work again after a time count has finished does not restart it, because
        // mStartTime is never reset. In NumCount mode it fires again at once if mStartNum is still
        // at the total.
        set
        {
            mStatus = value;
        }
        
        get
        {
            return mStatus;
        }
    }

    public delegate void RingProgressBarEventHandle();

    public enum CountType
    { 
        None,
        NumCount,
        TimeCount
    };

    public enum RingStatus 
    { 
        None,
        Stop, 
        Work
    };
}
