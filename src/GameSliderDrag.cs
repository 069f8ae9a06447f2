/*
 * Lets a thumb object be dragged two ways: a mostly vertical drag scrolls the scroll view, and a
 * mostly horizontal drag moves the thumb along a fixed local x track and sets the slider from it.
 * When the slider changes, the thumb moves back to the matching x.
 */
using UnityEngine;

public class GameSliderDrag : MonoBehaviour {

    public UISlider mSlider;

    public UIScrollView mScrollView;

    public bool isNeedReset = false;

    public float mDragDisValue;

    private float mScrollValue = 0;

    void Start () {

        mSlider.onChange.Add(new EventDelegate(OnSliderValueChange));
        UIEventListener.Get(this.gameObject).onDrag = OnDragThumb;
    }


    void OnDragThumb(GameObject pObj, Vector2 pPos)
    {
        float vY = Mathf.Abs(pPos.y);
        float vX = Mathf.Abs(pPos.x);
        if (vY >= vX)
        {
            mScrollValue = pPos.y / 300;
            mScrollView.Scroll(mScrollValue);
        }
        else
        {
            mDragDisValue += pPos.x;
            // The thumb stays between local x 12 and 292, a 280-unit track, so x 152 gives slider
            // value (152 - 12) / 280 = 0.5.
            mDragDisValue = Mathf.Clamp(mDragDisValue, 12, 292);
            float vValue = (mDragDisValue - 12) / 280;
            mSlider.value = vValue ;

            this.transform.localPosition = new Vector3(mDragDisValue, this.transform.localPosition.y, this.transform.localPosition.z);
        }
	}

    #region Slider value change callback
    void OnSliderValueChange()
    {       

        mDragDisValue = mSlider.value * 280 + 12;
        this.transform.localPosition = new Vector3(mDragDisValue, this.transform.localPosition.y, this.transform.localPosition.z);
        
    }
    #endregion

}
