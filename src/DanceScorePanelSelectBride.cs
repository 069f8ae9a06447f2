/*
 * Shows the photo for the current player type. Each frame it compares GameData's CurrentPlayerType
 * with the last type seen and, on a change, applies the first matching gBridePhotos entry's
 * texture, native size and position.
 */
using UnityEngine;

public class DanceScorePanelSelectBride : MonoBehaviour
{

    public DanceBrideTypetoPhoto[] gBridePhotos;

    public GameData mData;
    private GamePlayerTypes mCurrPlayer;
    private UITexture mUITex;


    // Use this for initialization
    void Start()
    {
        mData = GameData.SharedData;
        // Starting at None makes the first Update apply a photo, unless the current type is None
        // too.
        mCurrPlayer = GamePlayerTypes.None;

        mUITex = this.transform.GetComponent<UITexture>();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (mCurrPlayer != mData.CurrentPlayerType)
        {
            mCurrPlayer = mData.CurrentPlayerType;
            for (int i = 0; i < gBridePhotos.Length; i += 1)
            {
                if (gBridePhotos[i].gType == mCurrPlayer)
                {
                    mUITex.mainTexture = gBridePhotos[i].gTex;
                    mUITex.MakePixelPerfect();
                    this.transform.localPosition = gBridePhotos[i].gPos;
                    break;
                }
            }
        }
    }

}

[System.Serializable]
public class DanceBrideTypetoPhoto
{

    public GamePlayerTypes gType;
    public Texture gTex;
    public Vector3 gPos;
}
