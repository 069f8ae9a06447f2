/*
 * On Awake, loads into the UITexture the Resources texture whose path is the localized value of
 * languageKey.
 */
using UnityEngine;
public class TextureMultipleLanguage: MonoBehaviour
{
	public string languageKey;

    void Awake()
    {
        if (languageKey != null)
        {
            GetComponent<UITexture>().mainTexture = Resources.Load(Localization.Get(languageKey)) as Texture;
        }
    }
}
