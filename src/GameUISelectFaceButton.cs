/*
 * Sets a UISprite, by default the one on this object, to the head sprite for the player type
 * currently held in the shared GameData. The lookup from player type to sprite name is built in
 * Start and applied only once there.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUISelectFaceButton : MonoBehaviour {

    private GameData mData;
    private Dictionary<GamePlayerTypes, string> mFaceTypeSpriteNames;

    public UISprite headerSprite;

	// Use this for initialization
	void Start () {
        mData = GameData.SharedData;

        if (headerSprite == null)
        {
            headerSprite = transform.GetComponent<UISprite>();
        }

        mFaceTypeSpriteNames = new Dictionary<GamePlayerTypes, string>();
        mFaceTypeSpriteNames.Add(GamePlayerTypes.Face1,
            "map_head_01");
        mFaceTypeSpriteNames.Add(GamePlayerTypes.Face2,
            "map_head_02");
        mFaceTypeSpriteNames.Add(GamePlayerTypes.Face3,
            "map_head_03");
        mFaceTypeSpriteNames.Add(GamePlayerTypes.Face4,
            "map_head_04");

        UpdateFaceSprite();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void UpdateFaceSprite()
    {
        // A player type missing from the four mapped faces leaves the sprite unchanged.
        if ((headerSprite != null) && 
            mFaceTypeSpriteNames.ContainsKey(mData.CurrentPlayerType)
        )
        {
            headerSprite.spriteName = mFaceTypeSpriteNames[mData.CurrentPlayerType];
        }
    }

}
