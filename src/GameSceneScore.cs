using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using UnityEngine;

/// <summary>
/// Accumulates what the player is wearing in one scene and turns it into a score.
/// </summary>
public class GameSceneScore
{
	private GameSceneNames mSceneName;
	/// <summary>
	/// Holds the fixed score of scenes without clothes, and is overwritten on each clothed
	/// recompute.
	/// </summary>
	private int mSceneScore;//just mark the current score, used in AR without clothes
	private List<string> mSceneCategory;//换装场景中类别列表
	private List<string> mSceneItem;//换装场景中物品列表
	private List<GameSuitNum> mSuitNum;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSceneScore"/> class.
	/// </summary>
	/// <param name='pSceneName'>
	/// P scene name.
	/// </param>
	/// <param name='pSceneScore'>
	/// P scene score.
	/// </param>
	public GameSceneScore(GameSceneNames pSceneName,int pSceneScore = 0)
	{
		mSceneName = pSceneName;
		mSceneScore = pSceneScore ;
		mSceneCategory = new List<string>();
		mSceneItem = new List<string>();
		mSuitNum = new List<GameSuitNum>();
	}
	
	/// <summary>
	/// Gets the scene name.
	/// </summary>
	/// <value>
	/// The name of the scene.
	/// </value>
	public GameSceneNames SceneName
	{
		get{
			return mSceneName;
		}
	}
	
	/// <summary>
	/// Adds the scene category.
	/// </summary>
	/// <value>
	/// The add scene category.
	/// </value>
	public string AddSceneCategary
	{
		// Adds the category only once, so duplicates do not add its score twice.
		set
		{
			if(!mSceneCategory.Contains(value))
			{
				mSceneCategory.Add(value);
			}
		}
	}
	
	/// <summary>
	/// Adds the scene item.
	/// </summary>
	/// <value>
	/// The add scene item.
	/// </value>
	public string AddSceneItem
	{
		// Adds the item only once, so one item counts once toward its suit.
		set
		{
			if(!mSceneItem.Contains(value))
			{
				mSceneItem.Add(value);
			}
		}
	}
	
	/// <summary>加入不换装的场景分数，例如妆容</summary>
	public int SceneScore
	{
		// Overwrites the stored score but leaves the category and item lists untouched.
		set{
			mSceneScore = value;
		}
	}
	
	/// <summary>判断是否改变了物品列表</summary>
	public bool hasItem
	{
		// GameScoreManager drops scenes where this is true before each recompute, so their item
		// lists rebuild from scratch.
		get{
			return (mSceneItem.Count>0) ? true : false;
		}
	}
	
	/// <summary>
	/// 根据服装类型和目前所穿的类型，计算场景总分
	/// </summary>
	/// <returns>
	/// The scene score.
	/// </returns>
	/// <param name='mCategorys'>
	/// M categorys.
	/// </param>
	public int GetSceneScore(Dictionary<string,GameCategoryModel> mCategorys,Dictionary<string,GameSuitModel> mSuits,Dictionary<string,GameSuitItemModel> mSuitItems)
	{
		// A scene with nothing added returns its stored score, for example a makeup score.
		if(mSceneCategory.Count == 0 && mSceneItem.Count == 0) 
		{	
			return mSceneScore;			
		}
		
		// Recomputes from zero on every call, so the stored value is not added twice.
		mSceneScore = 0;
		SkinnedMeshRenderer[] characterRenders = GameMainController.SharedController.SceneCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach(string curCategoryName in mSceneCategory)
		{	
			//换装类型分数计算
			if(mCategorys.ContainsKey(curCategoryName))
			{
				// Categories other than these three score their configured points with no texture
				// check.
				if( curCategoryName != "dress" && curCategoryName != "hair" && curCategoryName != "shoes")
				{
					mSceneScore += mCategorys[curCategoryName].Score;
				}
				else
				{
					foreach(SkinnedMeshRenderer curCharacterRender in characterRenders)
					{
						// The first renderer whose name contains the category name is scored, and
						// the loop then stops.
						if(curCharacterRender.name.Contains(curCategoryName))
						{
							string currDressName = string.Empty;
							bool wearsDesignDress = false;
							int score = 0;
							
							currDressName = GameData.SharedData.CurrentPlayerDatas(GameData.SharedData.CurrentPlayerType).designDresses[curCategoryName];
							// Only the last three characters of the chosen dress name are compared
							// with the worn texture name, so the name needs at least three
							// characters.
							currDressName = currDressName.Substring(currDressName.Length - 3);
							wearsDesignDress = curCharacterRender.sharedMaterial.mainTexture.name.Contains(currDressName);
							Debug.LogWarning(curCharacterRender.sharedMaterial.mainTexture.name + " -- " + currDressName);
							
							// These are fallback scores for when the worn texture does not match
							// the design choice: 50, 30 or 20.
							switch(curCategoryName)
							{
							case "dress":
								score = 50;
								break;
							case "hair":
								score = 30;
								break;
							case "shoes":
								score = 20;
								break;
							}
							
							// A matching texture earns the configured category score; a mismatch
							// earns the fallback above.
							score = wearsDesignDress ? mCategorys[curCategoryName].Score : score;
							mSceneScore += score;
							break;
						}
					}
				}
				Debug.LogWarning(curCategoryName + "  name " + mSceneScore);
			}
		}
		
		foreach(string curItemName in mSceneItem)
		{	
			if(mSuitItems.ContainsKey(curItemName))
			{
				int foundSuitCount = 0;
				// mSuitNum is never cleared in this method, so calling it again on the same object
				// raises the counts again.
				foreach(GameSuitNum curNums in mSuitNum)
				{
					if(curNums.name == mSuitItems[curItemName].SuitName)
					{
						curNums.count++;
						foundSuitCount++;
					}
				}
				
				// The first item seen from a suit starts its count at 1.
				if(foundSuitCount == 0)
				{
					mSuitNum.Add(new GameSuitNum(mSuitItems[curItemName].SuitName,mSuitItems[curItemName]));
				}
				Debug.LogWarning(curItemName + "  name " + mSceneScore);
			}
		}
		
		foreach(GameSuitNum curNum in mSuitNum)
		{
			// The suit bonus needs at least Limit items from that suit. For example, limit 3 with
			// 3 worn items adds the suit score once.
			if(curNum.count >= curNum.model.Limit)
			{
				mSceneScore += curNum.model.Score;
			}
			Debug.LogWarning(curNum.name + "  name " + mSceneScore);
		}
		return mSceneScore;
	}
}
