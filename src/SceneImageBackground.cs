/*
 * Binds a UITexture to one node of a linked list of asset reference data, and fills the texture
 * once that asset has downloaded. Loading runs as a coroutine on the given photo background
 * controller. Showing the texture takes a use of the asset, and CleanBackground gives it back and
 * asks the asset data to drop unused data. mIsCleaned stops a load that finishes after cleaning
 * from taking a new use. SwitchLinkedAssetDataNode cleans and then reloads for a new node.
 */
using TallenorCommon.GlobalCommon;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

internal class SceneImageBackground
{
	private UITexture mUiBackground;
	private LinkedListNode<TallenorAssetRefData> mLinkedAssetDataNode;
	private bool mIsCleaned;
	private GamePhotoSceneBgController mPhotoBgController;

	public SceneImageBackground(GamePhotoSceneBgController pPhotoBgController, UITexture pUiBackground, LinkedListNode<TallenorAssetRefData> pLinkedAssetDataNode)
	{
		this.mUiBackground = pUiBackground;
		this.mLinkedAssetDataNode = pLinkedAssetDataNode;
		this.mIsCleaned = false;
		this.mPhotoBgController = pPhotoBgController;
		this.mPhotoBgController.StartCoroutine(this.LoadBackgroundTexture());
	}

	public void CleanBackground()
	{
		// An empty texture means nothing was taken from the asset, so there is no use count to
		// release; the flag is still set, so a load still waiting takes no use.
		if (this.mUiBackground.mainTexture == null)
		{
			this.mIsCleaned = true;
			return;
		}
		this.mUiBackground.mainTexture = null;
		TallenorAssetRefData assetData = this.mLinkedAssetDataNode.Value;
		// The use is released through the method that matches the asset type, whether from a
		// bundle or a plain texture, the same one that UpdateBackgroundTexture used to take it.
		if (assetData != null)
		{
			if (assetData is TallenorAssetBundleAssetRefData<Texture2D>)
			{
				TallenorAssetBundleAssetRefData<Texture2D> bundleAssetData = (TallenorAssetBundleAssetRefData<Texture2D>)assetData;
				bundleAssetData.UnuseAsset();
			}
			else if (assetData is TallenorTextureRefData)
			{
				TallenorTextureRefData textureData = (TallenorTextureRefData)assetData;
				textureData.UnuseTexture();
			}
			assetData.CleanAllUnusedDatas();
		}
		this.mIsCleaned = true;
	}

	public UITexture UiBackground
	{
		get
		{
			return this.mUiBackground;
		}
	}

	public LinkedListNode<TallenorAssetRefData> LinkedAssetDataNode
	{
		get
		{
			return this.mLinkedAssetDataNode;
		}
	}

	/// <summary>
	/// True only while a texture is shown; a missing or failed asset keeps it false.
	/// </summary>
	public bool BackgroundIsUpdated
	{
		get
		{
			return this.mUiBackground.mainTexture != null;
		}
	}

	public void SwitchLinkedAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
	{
		// For the same node nothing is done, so the current texture and its use stay as they are.
		if (pAssetDataNode == this.mLinkedAssetDataNode)
		{
			return;
		}
		this.CleanBackground();
		// The flag is cleared again after cleaning, so the new load can apply its texture.
		this.mIsCleaned = false;
		this.mLinkedAssetDataNode = pAssetDataNode;
		this.mPhotoBgController.StartCoroutine(this.LoadBackgroundTexture());
	}

	private IEnumerator LoadBackgroundTexture()
	{
		if (this.mLinkedAssetDataNode == null)
		{
			yield break;
		}
		TallenorAssetRefData assetData = this.mLinkedAssetDataNode.Value;
		if (assetData == null)
		{
			yield break;
		}
		// The loop polls once per frame until the asset reports it has downloaded, with no time
		// limit.
		while (!assetData.IsDownloaded)
		{
			yield return new WaitForEndOfFrame();
		}
		if (!this.mIsCleaned)
		{
			this.UpdateBackgroundTexture();
		}
		// Asset cleanup is requested even when the background was cleaned in the meantime and
		// nothing was used.
		GameMainController.SharedController.RequestCleanAssets();
		yield break;
	}

	private void UpdateBackgroundTexture()
	{
		Texture2D texture = null;
		if (this.mLinkedAssetDataNode.Value is TallenorAssetBundleAssetRefData<Texture2D>)
		{
			TallenorAssetBundleAssetRefData<Texture2D> bundleAssetData = (TallenorAssetBundleAssetRefData<Texture2D>)this.mLinkedAssetDataNode.Value;
			texture = bundleAssetData.UseAsset();
		}
		else if (this.mLinkedAssetDataNode.Value is TallenorTextureRefData)
		{
			TallenorTextureRefData textureData = (TallenorTextureRefData)this.mLinkedAssetDataNode.Value;
			texture = textureData.UseTexture();
		}
		// A null texture leaves the background empty and no use is held.
		if (texture != null && this.mUiBackground != null)
		{
			this.mUiBackground.mainTexture = texture;
			this.mUiBackground.name = texture.name;
			TallenorGlobalDefs.NormalizeUITextureUVRect(this.mUiBackground, false);
		}
	}
}
