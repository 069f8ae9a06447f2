/*
 * Drives an invitation popup. Setting PopupMessageType shows one randomly chosen message object
 * for that type and hides all the others, then sets the sender's name and portrait from the chosen
 * message. The last message name is kept in shared GameData, so the same message does not appear
 * twice in a row when its type has more than one candidate. A coroutine started in Start shows the
 * unlock countdown once a second on every countdown label and hides those labels once the time has
 * passed.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameUiInvitationAutoController : MonoBehaviour
{

    private PopupMessageTypes mPopupMessageType;
    public MessageTypeTransform[] allTransforms;

    public Transform inviterHeader;
    public Transform inviterHeaderBg;
    public UILabel[] invitationCountTime;
    public UILabel senderName;
    private GameObject currMessageObj;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(UpdateRemainingTimeLabel());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public PopupMessageTypes PopupMessageType
    {
        set
        {
            // Setting the same type again does nothing, so no new message is drawn.
            if (mPopupMessageType != value)
            {
                mPopupMessageType = value;
                StatusChangeed();
                SetInviterHeader();
            }
        }
        get
        {
            return mPopupMessageType;
        }
    }

    /// <summary>
    /// Every candidate of a non-matching type is hidden. Within the matching type, only the
    /// randomly picked candidate is shown, and currMessageObj stays null when that type has no
    /// candidates.
    /// </summary>
    private void StatusChangeed()
    {
        currMessageObj = null;
        // 處理所有有設定的 type 訊息
        for (int i = 0; i < allTransforms.Length; i++)
        {
            // 遍歷找出欲換成的類別
            if (mPopupMessageType == allTransforms[i].type)
            {
                int tRan = UnityEngine.Random.Range(0, allTransforms[i].trans.Length);

                // 當只有一個留言...就直接 bypass
                if(allTransforms[i].trans.Length == 1){
                    // With one candidate the repeat guard is cleared, so that candidate is shown
                    // every time.
                    GameData.SharedData.PreviousInvitationMessage = string.Empty;
                }

                // 先把 trans 的訊息隱藏起來
                for (int j = 0; j < allTransforms[i].trans.Length; j++)
                {
                    if (j == tRan)
                    {
                        if (GameData.SharedData.PreviousInvitationMessage == string.Empty
                            || GameData.SharedData.PreviousInvitationMessage != allTransforms[i].trans[j].gameObject.name
                        )
                        {
                            GameData.SharedData.PreviousInvitationMessage = allTransforms[i].trans[j].gameObject.name;
                            currMessageObj = allTransforms[i].trans[j].gameObject;
                            allTransforms[i].trans[j].gameObject.SetActive(true);
                        }
                        else if (GameData.SharedData.PreviousInvitationMessage == allTransforms[i].trans[j].gameObject.name)
                        {
                            // If the pick equals the previous message, the whole choice restarts
                            // with a new random index and returns, so the caller sees only the
                            // final result.
                            StatusChangeed();
                            return;
                        }
                    }
                    else
                    {
                        allTransforms[i].trans[j].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int j = 0; j < allTransforms[i].trans.Length; j++)
                {
                    allTransforms[i].trans[j].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Clears the name first. msg_Empty hides the portrait and its background, and with no chosen
    /// message the portrait is left unchanged; any other message shows them.
    /// </summary>
    private void SetInviterHeader()
    {
        senderName.text = String.Empty;


        // Empty
        if (mPopupMessageType == PopupMessageTypes.msg_Empty)
        {
            inviterHeader.gameObject.SetActive(false);
            inviterHeaderBg.gameObject.SetActive(false);
            return;
        }


        // This path is taken when the matching type has no candidates or no type entry matches.
        if (currMessageObj == null)
        {
            return;
        }

        inviterHeader.gameObject.SetActive(true);
        inviterHeaderBg.gameObject.SetActive(true);
        UISprite uisprite = inviterHeader.GetComponentInChildren<UISprite>();

        int tCurrentPlayerId = (int)(GameData.SharedData.CurrentPlayerType);
        int tSenderPlayerId = 0;
        // The chosen message object must carry a GameChooseMessageSender, which tells who the
        // message is from.
        MessageSender tSender = currMessageObj.GetComponent<GameChooseMessageSender>().mMessageSender;
        switch (tSender)
        {
            // Bride
            case MessageSender.Bride:
                senderName.text = GameData.SharedData.CurrentPlayerDatas(GameData.SharedData.CurrentPlayerType).playerName;
                tSenderPlayerId = tCurrentPlayerId;
                break;

            // Bridemaid
            case MessageSender.Bridemaid:
                // 要先跑一次，略過當前的 avator ，防止讓玩家覺得像是跟自己互動
                tSenderPlayerId = UnityEngine.Random.Range(1, 5);
                while (tSenderPlayerId == tCurrentPlayerId)
                {
                    tSenderPlayerId = UnityEngine.Random.Range(1, 5);
                }
                senderName.text = GameData.SharedData.CurrentPlayerDatas((GamePlayerTypes)tSenderPlayerId).playerName;
                break;

            // Groom
            case MessageSender.Groom:
                senderName.text = String.Empty;
                // 若沒有，則預設為 1
                if (tCurrentPlayerId == 0)
                {
                    tCurrentPlayerId = 1;
                }
                // For example, a current id of 3 gives "groom_03". The return skips the head table
                // below.
                uisprite.spriteName = "groom_0" + tCurrentPlayerId;
                return;

        }

        // Ids 1 to 4 select the matching head sprite; any other id, such as 0, shows "head_01".
        switch (tSenderPlayerId)
        {
            case 1: uisprite.spriteName = "head_01"; break;
            case 2: uisprite.spriteName = "head_02"; break;
            case 3: uisprite.spriteName = "head_03"; break;
            case 4: uisprite.spriteName = "head_04"; break;
            default: uisprite.spriteName = "head_01"; break;
        }
    }

    private void ChooseBridemaid()
    {
    }

    private IEnumerator UpdateRemainingTimeLabel()
    {
        // The first read of the remaining time waits until the end of the first frame.
        yield return new WaitForEndOfFrame();

        TimeSpan remainingTime = GameData.SharedData.UnlockRemainingTimespan;

        while (remainingTime.TotalSeconds >= 0)
        {
            // TimeSpan.Hours leaves out whole days, so one day and two hours shows as "02:00:00".
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            for (int i = 0; i < invitationCountTime.Length; i++)
            {
                invitationCountTime[i].text = timeText;
            }
            yield return new WaitForSeconds(1.0f);
            // The time is read again from GameData each second instead of being counted down here.
            remainingTime = GameData.SharedData.UnlockRemainingTimespan;
        }

        for (int i = 0; i < invitationCountTime.Length; i++)
        {
            invitationCountTime[i].gameObject.SetActive(false);
        }

    }
}

/// <summary>
/// Serializable so the inspector can list, for each message type, the transforms that can be chosen
/// for it.
/// </summary>
[Serializable]
public class MessageTypeTransform
{
    public PopupMessageTypes type;
    public Transform[] trans;
}
