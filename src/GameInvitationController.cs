/*
 * Manages the invitation UI: a countdown label until the groom scene unlocks, and a daily present
 * popup. ShowInvitationCardOrRemainTime places the label under InvitationParentObject and
 * refreshes it every second until the unlock time runs out, then destroys it and raises
 * onRemainingLabelFinished. ShowMessage opens the present popup. Closing it destroys the popup,
 * clears the showing flag and forwards the pressed button through onInvitationFinished.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameInvitationController : MonoBehaviour
{
    public GameObject cardPrefab;
    public GameObject remainTimePrefab;
    public GameObject dailyPresentObjectPrefab;

    public OnInvitationFinished onInvitationFinished;
    public OnRemainingLabelFinished onRemainingLabelFinished;

    private GameInvitationPresent mInvitationPresent;
    private GameData mData;

    #region 邀请卡片相关数据
    private Transform mCardPositionTrans;
    private bool mDailyPresentIsShowing;
    private bool mNeedShowDailyPresent;

    private GameObject mRemainingTimeLabel;

    // 消息提示数据
    private PopupMessageTypes mPopupMessageTypes;
    #endregion 邀请卡片相关数据

    #region 邀请卡片相关接口
    private void Start()
    {
        mData = GameData.SharedData;
    }

    void Update()
    {
    }

    /// <summary>
    /// Sets the data reference for callers that need it before Start runs.
    /// </summary>
    public void Init()
    {
        mData = GameData.SharedData;
    }

    /// <summary>
    /// 返回键，返回是否处理事件
    /// </summary>
    public bool ProcessBackEvent()
    {
        // An open present consumes the back key, so callers should not handle it further.
        if (mInvitationPresent != null)
        {
            mInvitationPresent.ProcessBackEvent();
            return (true);
        }

        return (false);
    }

    private void OnPresentPopupClosed(GameButtonId pButtonId)
    {
        Destroy(mInvitationPresent.gameObject);
        mInvitationPresent = null;
        mDailyPresentIsShowing = false;

        if (onInvitationFinished != null)
        {
            onInvitationFinished(pButtonId);
        }
    }

    public bool DailyPresentIsProcessing
    {
        get { return (mDailyPresentIsShowing); }
    }

    /// <summary>
    /// Must be assigned before ShowInvitationCardOrRemainTime; it can only be read inside this
    /// class.
    /// </summary>
    public GameObject InvitationParentObject
    {
        private get;
        set;
    }

    public delegate void OnInvitationFinished(GameButtonId pGameButtonId);
    public delegate void OnRemainingLabelFinished();


    /// <summary>
    /// Does nothing when the limitation is released, a label already exists, or no parent is set.
    /// The anchor is the first transform under the parent, the parent included, whose lower-cased
    /// name contains "cardposition".
    /// </summary>
    public void ShowInvitationCardOrRemainTime()
    {
        if (mData.InvitationTimesLimitationIsReleased)
        {
            return;
        }

        if (mRemainingTimeLabel != null)
        {
            Debug.LogError("RemainTimeLabel has Exist.");
            return;
        }

        if (InvitationParentObject == null)
        {
            Debug.LogError("InvitationCardObjectPrefab is null.");
            return;
        }

        #region GameScene中显示剩余时间
        foreach (Transform pTrans in InvitationParentObject.GetComponentsInChildren<Transform>())
        {
            string pTransName = pTrans.name.ToLower();
            if (pTransName.Contains("cardposition"))
            {
                mCardPositionTrans = pTrans;
                break;
            }
        }

        if (mCardPositionTrans == null)
        {
            Debug.LogError("CardPosition Object is null.");
            return;
        }

        // The countdown appears only while the groom dress scene is locked and the first-lock flag
        // is not set.
        if (!mData.IsSceneAllowEnter(GameSceneId.GroomDress) && !mData.isFristLockGroomScene)
        {
            mRemainingTimeLabel = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(InvitationParentObject, remainTimePrefab);
        }

        if (mRemainingTimeLabel != null)
        {
            mRemainingTimeLabel.transform.localPosition = new Vector3(-2.0f, -174.0f, 0.0f);
            UILabel pRemainingTimeLabel = mRemainingTimeLabel.GetComponentInChildren<UILabel>();
            StartCoroutine(UpdateRemainingTimeLabel(pRemainingTimeLabel));
        }
        #endregion GameScene中显示剩余时间
    }

    private IEnumerator UpdateRemainingTimeLabel(UILabel pRemainingTimeLabel)
    {
        // Waits one frame before the first update; a label destroyed meanwhile ends the coroutine.
        yield return new WaitForEndOfFrame();
        if (pRemainingTimeLabel == null)
        {
            yield break;
        }

        TimeSpan remainingTime = GameData.SharedData.UnlockRemainingTimespan;
        while (remainingTime.TotalSeconds > 0)
        {
            // Formatting uses zero-padded fields, e.g. 1 h 5 min 9 s shows as "01:05:09".
            string timeText = String.Format("{0:D2}:{1:D2}:{2:D2}",
                remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            pRemainingTimeLabel.text = timeText;

            yield return new WaitForSeconds(1.0f);

            remainingTime = GameData.SharedData.UnlockRemainingTimespan;
        }

        // Reached when the remaining time is zero or negative; the label is removed and listeners
        // are told.
        Destroy(mRemainingTimeLabel);
        mRemainingTimeLabel = null;
        if (onRemainingLabelFinished != null)
        {
            onRemainingLabelFinished();
        }
    }

    /// <summary>
    /// 在Groom场景中显示解锁时间。
    /// 在付费后，用于移除剩余时间显示
    /// </summary>
    public void UpdateRemainingTimeLabelStatus()
    {
        // 已经解锁，剩余时间无效
        if (mData.InvitationTimesLimitationIsReleased && mRemainingTimeLabel != null)
        {
            Destroy(mRemainingTimeLabel);
            mRemainingTimeLabel = null;
        }
    }
    #endregion 邀请卡片相关接口

    /// <summary>
    /// The message type is taken before the popup opens. The invitation data is reset as soon as
    /// the present coroutine starts, not when the popup closes.
    /// </summary>
    public void ShowMessage()
    {
        // 提示信息相关
        PopupMessageTypes pMessageType = mData.GetNextMessageType();

        GameObject pDailyPresentObject = Instantiate(dailyPresentObjectPrefab) as GameObject;
        if (pDailyPresentObject != null)
        {
            mInvitationPresent = pDailyPresentObject.GetComponent<GameInvitationPresent>();
            mDailyPresentIsShowing = true;
            StartCoroutine(mInvitationPresent.PresentInvitation(1, Vector3.zero, OnPresentPopupClosed, pMessageType));
            mData.ResetInvitationData();
        }
    }
}
