/*
 * Fills a store product popup with a preview image and a title, finding the child UITexture or
 * UILabel on first use when none is assigned. Setting the texture also resizes the preview to the
 * image's pixel size.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Popup StoreProduct - Content")]
public class GameUIPopupStoreProductContent : MonoBehaviour
{
	public UITexture previewTexture;
	public UILabel titleLabel;
	
	/// <summary>
	/// Sets the content texture.
	/// </summary>
	public Texture ContentTexture
	{
		set
		{
			if (null == previewTexture)
			{
				previewTexture = GetComponentInChildren<UITexture>();
			}
			previewTexture.mainTexture = value;
			previewTexture.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Sets the content title.
	/// </summary>
	public string ContentTitle
	{
		set
		{
			if (null == titleLabel)
			{
				titleLabel = GetComponentInChildren<UILabel>();
			}
			titleLabel.text = value;
		}
	}
}
