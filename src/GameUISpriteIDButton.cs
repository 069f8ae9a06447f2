/*
 * A sprite button that carries an inspector-set buttonId and exposes it only through the explicit
 * IGameUIButtonIdentifier interface.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID)")]
public class GameUISpriteIDButton : TallenorCommon.GlobalCommon.TallenorUISpriteButton , IGameUIButtonIdentifier {

    public GameButtonId buttonId;

    #region IGameUIButtonIdentifier implementation

    GameButtonId IGameUIButtonIdentifier.ButtonId
    {
        get
        {
            return buttonId;
        }
    }

    #endregion
}
