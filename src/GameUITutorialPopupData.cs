/*
 * Fills a tutorial popup once, when it starts. It picks the character texture for the current
 * player type, and the prompt text and button ids for TutorialType. TutorialType must be set
 * before Start runs, because it is read only then.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.NwAssetCommon;

public class GameUITutorialPopupData : MonoBehaviour
{
    #region Serialized properties

    public UITexture uiCharacterTexture;
    public UILabel uiPromptLabel;
    public GameUISpriteIDButton uiGoButton;
    public GameUISpriteIDButton uiCloseButton;

    // Pre set textures
    public Texture faceTexture1;
    public Texture faceTexture2;
    public Texture faceTexture3;
    public Texture faceTexture4;

    // Promt labels
    public string tutorialPromptKey1;
    public string tutorialPromptKey2;
    #endregion

    #region Public properties
    public GameTutorialType TutorialType { set; get; }
    #endregion

    #region MonoBehaviour Events
    void Start()
    {
        UpdateTutorialInfo();
    }

    void Update()
    {

    }
    #endregion

    #region UI Routines
    private void UpdateTutorialInfo()
    {
        // Character texture
        Texture characterTexture = null;

        // Player types other than Face1 to Face4 leave characterTexture null, so the check below
        // keeps the scene's texture.
        GamePlayerTypes faceType = GameData.SharedData.CurrentPlayerType;
        switch(faceType)
        {
            case GamePlayerTypes.Face1:
                {
                    characterTexture = faceTexture1;
                }
                break;
            case GamePlayerTypes.Face2:
                {
                    characterTexture = faceTexture2;
                }
                break;
            case GamePlayerTypes.Face3:
                {
                    characterTexture = faceTexture3;
                }
                break;
            case GamePlayerTypes.Face4:
                {
                    characterTexture = faceTexture4;
                }
                break;
            default:
                break;
        }

        if (characterTexture != null)
        {
            uiCharacterTexture.mainTexture = characterTexture;
            // MakePixelPerfect resizes the widget to the new texture's native size.
            uiCharacterTexture.MakePixelPerfect();
        }

        // Prompt texts
        string tutorialPromptText = null;

        // Any other TutorialType keeps the button ids as set in the scene and leaves the prompt
        // text null, and that null is then assigned to the label.
        switch (TutorialType)
        {
            // Tutorial_1 gives both buttons Tutorial_GoDance, so closing acts the same as going;
            // Tutorial_2 gives them separate ids.
            case GameTutorialType.Tutorial_1:
                {
                    tutorialPromptText = Localization.Get(tutorialPromptKey1);
                    this.uiGoButton.buttonId = GameButtonId.Tutorial_GoDance;
                    this.uiCloseButton.buttonId = GameButtonId.Tutorial_GoDance;
                }
                break;
            case GameTutorialType.Tutorial_2:
                {
                    tutorialPromptText = Localization.Get(tutorialPromptKey2);
                    this.uiGoButton.buttonId = GameButtonId.Tutorial_GoFace;
                    this.uiCloseButton.buttonId = GameButtonId.Tutorial_Colse;
                }
                break;
        }

        if (uiPromptLabel != null)
        {
            uiPromptLabel.text = tutorialPromptText;
            uiPromptLabel.MakePixelPerfect();
        }
    }
    #endregion
}
