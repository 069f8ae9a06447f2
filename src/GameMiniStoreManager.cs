/*
 * Runs a mini store that shows the full bundle plus one single product picked by
 * SingleStoreProductId. InitStoreProductItems sorts the product buttons by keywords in their
 * names, keeps the full-bundle button and the matching single-product button, and hides other
 * keyword buttons. When none matches, it switches the screen to a bundle-only layout. Store_Shop
 * clicks and a completed purchase each record an event state and start the transition's Disappear;
 * other clicks go to the base class.
 */
using System;
using UnityEngine;

public class GameMiniStoreManager : GameStoreManagerBase
{
	public GameStoreProductId SingleStoreProductId { get;set; }
		
	protected override void InitStoreProductItems()
	{
		base.InitStoreProductItems();
		
		GameUIStoreProductSpriteButton mainBuyButton = null;
		GameUIStoreProductSpriteButton subBuyButton = null;
		
		GameUIStoreProductSpriteButton[] spriteButtons = mStoreObject.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
		foreach (var spriteButton in spriteButtons) 
		{
			// Keywords are tried in the order full, dresses, dance, spa, photo, home, so a name
			// holding two takes the first; names with none stay active and unused.
			string buttonName = spriteButton.name.ToLower();
			if(buttonName.Contains("full"))
			{
				mainBuyButton = spriteButton;
			}
			else if(buttonName.Contains("dresses"))
			{
				if(SingleStoreProductId == GameStoreProductId.Dresses)
				{
					subBuyButton = spriteButton;
				}
				else
				{
					spriteButton.gameObject.SetActive(false);
				}
			}
			else if(buttonName.Contains("dance"))
			{
				if(SingleStoreProductId == GameStoreProductId.SceneLimitation_Dance)
				{
					subBuyButton = spriteButton;
				}
				else
				{
					spriteButton.gameObject.SetActive(false);
				}
			}
			else if(buttonName.Contains("spa"))
			{
				if(SingleStoreProductId == GameStoreProductId.SceneLimitation_Spa)
				{
					subBuyButton = spriteButton;
				}
				else
				{
					spriteButton.gameObject.SetActive(false);
				}
			}
			else if(buttonName.Contains("photo"))
			{
				if(SingleStoreProductId == GameStoreProductId.SceneLimitation_Photo)
				{
					subBuyButton = spriteButton;
				}
				else
				{
					spriteButton.gameObject.SetActive(false);
				}
			}
			else if(buttonName.Contains("home"))
			{
				if(SingleStoreProductId == GameStoreProductId.SceneLimitation_Home)
				{
					subBuyButton = spriteButton;
				}
				else
				{
					spriteButton.gameObject.SetActive(false);
				}
			}
		}
		UpdateProductButtonData(mainBuyButton);
		// No sub-product matched, so the bundle-only layout is used. GameObject.Find only returns
		// active objects, so these names must be active at this point.
		if(subBuyButton == null)
		{
			///Handle big product buy set

			mainBuyButton.transform.localPosition = new Vector3(-20, -75.5f , 0);
			
			foreach (Transform transOne in GameObject.Find("Party_buy").transform)
			{
				transOne.gameObject.SetActive(true);
			}

			GameObject.Find("Sprite - Name").SetActive(false);
			GameObject.Find("UI - Sprite Button (Id) Shop").SetActive(false);
			

			Texture tTexture = GameObject.Find("Texture - Background").GetComponent<UITexture>().mainTexture;
			// The current background texture is unloaded before the replacement is loaded from
			// Resources, so the old image's memory is released.
			Resources.UnloadAsset(tTexture);
			GameObject.Find("Texture - Background").GetComponent<UITexture>().mainTexture = Resources.Load("bride_ministore_dabao_") as Texture;
			
		}
		else
		{
			UpdateProductButtonData(subBuyButton);
		}
		
	}

	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool hasProcessed = true;
		
		switch(pButton.ButtonId)
		{
		case GameButtonId.Store_Shop:
		{
			PSDKStoreNameClicks("MainStore");
			mEventState = GameStoreController.EventState.EnterStore;
			mStoreTransition.Disappear();
			break;
		}
		default:
			hasProcessed = false;
			break; 
		}
		// Ids not handled here go to base.ProcessButtonClick, whose answer is returned.
		if(!hasProcessed)
		{
			hasProcessed = base.ProcessButtonClick(pButton);
		}
		return hasProcessed;
	}
	
	protected override void OnStoreProductHasUnlocked()
	{
		base.OnStoreProductHasUnlocked();
		mEventState = GameStoreController.EventState.BuySuccessful;
        mStoreTransition.Disappear();
	}
}
