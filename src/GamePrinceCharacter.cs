/*
 * A sprite button with a plain look and a selected look: setting Selected shows the shadow and
 * snow sprites or their selected versions, not both, and Start clears the selection so the plain
 * pair shows first.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

public class GamePrinceCharacter : TallenorUISpriteButton {
	public UISprite shadowTarget;
	public UISprite snowTarget;
	public UISprite shadowSelectedTarget;
	public UISprite snowSelectedTarget;

	bool mSelected;

	// Use this for initialization
	void Start () {
		Selected = false;
	}

	public bool Selected {
		get {return mSelected;}
		set {
			mSelected = value;
			
			SetTargetActive(shadowTarget, !value);
			SetTargetActive(snowTarget, !value);
			SetTargetActive(shadowSelectedTarget, value);
			SetTargetActive(snowSelectedTarget, value);
		}
	}

	private void SetTargetActive(UISprite pTarget, bool pActive)
	{
		// Any of the four sprites may be left unassigned, and a missing one is skipped.
		if (pTarget != null)
		{
			pTarget.gameObject.SetActive(pActive);
		}
	}
}
