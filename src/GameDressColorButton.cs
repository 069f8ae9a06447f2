/*
 * Recolors a dressed item when this button is clicked, then marks this button as the only selected
 * one among its siblings. The item's SkinnedMeshRenderer is looked up lazily from the dress
 * controller's map of linked renderers, keyed by the item's name. It stays cached until ItemData
 * or SetItemData replaces the item, which clears it. Hair items get the color on their _Graycolor
 * and _Discolor shader properties; every other item gets _Discolor where its material has it, and
 * _Color otherwise.
 */
using UnityEngine;

using TallenorCommon.DressOrganization;

/// <summary>
/// Game dress color button.
/// </summary>
public class GameDressColorButton : TallenorCommon.GlobalCommon.TallenorUISpriteButton 
{
	private TallenorDressIconCategoryItemData mItemData = null;
	private SkinnedMeshRenderer mSkinnedMeshRenderer = null;
	public Color mainColor = Color.white;
	public bool isDefult = false;
	private bool mIsSelected = false;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	protected override void OnClick()
	{
		base.OnClick();
		
		// Color is applied before selection changes, so a missing renderer still leaves this
		// button marked selected after the warning.
		ChangeCurrentItemColor(this.mainColor);
		SelectButton(this);
	}
	
	private void ChangeCurrentItemColor(Color pColor)
	{
		UpdateSkinnedMeshRenderer();
		if(mSkinnedMeshRenderer == null)
		{
			Debug.LogWarning("Can't find SkinnedMeshRenderer for ColorSlider");
			return;
		}

		// mItemData is cast to the style-category subtype to read its category, and that category
		// picks the branch below.
		string tItemStyleCategory = ((TallenorDressStyleCategoryItemData)this.mItemData).StyleItemInfo.category;
		string tHairStyleCategory = GameData.SharedData.GetCategoryName(GameDressSubCategory.Hair);
		// A null hair category name means no item counts as hair, so every item takes the general
		// branch.
		if (tHairStyleCategory != null && tItemStyleCategory.Equals(tHairStyleCategory))
		{
				Debug.LogWarning("Hair "+mSkinnedMeshRenderer.materials.Length);
			    // Covers every material in the renderer's array; each property is written only
			    // where that material's shader declares it.
			    foreach (Material tMaterial in mSkinnedMeshRenderer.materials)
			    {
					if (tMaterial.HasProperty("_Graycolor"))
					{
						tMaterial.SetColor("_Graycolor", pColor);
					}
					if (tMaterial.HasProperty("_Discolor"))
					{
						tMaterial.SetColor("_Discolor", pColor);
					}
				}
				mSkinnedMeshRenderer.material.SetColor("_Graycolor", pColor);
		}
		else
		{
			foreach (Material tMaterial in mSkinnedMeshRenderer.materials)
			{
				// A material without _Discolor falls back to _Color; one exposing only _Color gets
				// the button color there.
				if (tMaterial.HasProperty("_Discolor"))
				{
					tMaterial.SetColor("_Discolor", pColor);
				}
				else
				{
					tMaterial.SetColor("_Color", pColor);
				}
			}
		}
	}
	
	private void UpdateSkinnedMeshRenderer()
	{
		// The map is consulted only while the cache is empty. If the item's name has no entry, the
		// field stays null and ChangeCurrentItemColor logs a warning and returns.
		if(mSkinnedMeshRenderer == null && mItemData != null && TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(this.mItemData.itemInfo.name))
		{
			mSkinnedMeshRenderer = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[this.mItemData.itemInfo.name];
		}
	}
	
	public TallenorDressIconCategoryItemData ItemData {
		get {
			return this.mItemData;
		}
		set {
			// Clearing the cached renderer makes the next click look up the renderer for the new
			// item.
			mSkinnedMeshRenderer = null;
			this.mItemData = value;
		}
	}
	
	public void SetItemData(TallenorDressIconCategoryItemData pData)
	{
		this.mItemData	= pData;
		this.mSkinnedMeshRenderer	= null;
	}
	
	public void ShowColorButton(bool pStatus)
	{
		// Reads the TweenScale on the same object; true plays it forward and false plays it in
		// reverse.
		TweenScale tPlayAnimation = transform.GetComponent<TweenScale>();
		if(pStatus)
		{
			(tPlayAnimation).PlayForward();
		}
		else
		{
			(tPlayAnimation).PlayReverse();
		}
	}
	
	private void SelectButton(GameDressColorButton pButton)
	{
		// Scans every GameDressColorButton under this button's parent, nested ones included, so
		// exactly one of them ends up selected.
		foreach(GameDressColorButton tButton in pButton.transform.parent.GetComponentsInChildren<GameDressColorButton>())
		{
			if(tButton == pButton)
			{
				tButton.Selected = true;
			}
			else
			{
				tButton.Selected = false;
			}
		}
	}

	public virtual bool Selected
	{
		set
		{
			mIsSelected = value;
			// The flag is stored even when the component is disabled or has no target; only the
			// visible sprite swap is skipped.
			if (enabled && target != null)
			{
				target.spriteName = value ? contentData.selectedSprite : contentData.normalSprite;
				if (pixelSnap && !string.IsNullOrEmpty(target.spriteName)) target.MakePixelPerfect();
			}
		}
	}
}
