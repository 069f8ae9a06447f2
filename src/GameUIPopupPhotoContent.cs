/*
 * Shows a photo in a popup and widens the texture widget so its aspect ratio matches the photo.
 * The background widens by the same amount and keeps its border.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Popup Photo - Content")]
public class GameUIPopupPhotoContent : MonoBehaviour
{
	public GameObject photoBackground;
	private UITexture mUITexture;
	
	/// <summary>
	/// Sets the texture content.
	/// </summary>
	public Texture TextureContent
	{
		set
		{
			if (null == mUITexture)
			{
				mUITexture = GetComponent<UITexture>();
			}
			mUITexture.mainTexture = value;
			
			float valueWidth, valueHeight;
			if (value != null)
			{
				valueWidth = value.width;
				valueHeight = value.height;
			}
			else
			{
				valueWidth	= (float)Screen.width;
				valueHeight	= (float)Screen.height;
			}
			// The ratio is the photo's aspect over the widget's aspect; a 1200x800 photo in a
			// 300x300 widget gives (300*1200)/(300*800) = 1.5, so the width becomes 450. A null
			// texture uses the screen's aspect.
			StretchPopup((mUITexture.height * valueWidth)/(mUITexture.width * valueHeight));
		}
	}
	
	private void StretchPopup(float pStretchRatio)
	{
		if(pStretchRatio == 1.0f)
		{
			return;
		}
		mUITexture.width = (int)(pStretchRatio * mUITexture.width);
		if(photoBackground)
		{
			UIWidget backgroundWidget = photoBackground.GetComponent<UIWidget>();
			// The background keeps the same margin across as it has vertically: its width is the
			// texture width plus its height minus the texture height.
			backgroundWidget.width	= mUITexture.width + (backgroundWidget.height - mUITexture.height);
		}
	}
}
