/*
 * Scores how the character is dressed, for one scene or for all scenes together. A lazily created
 * singleton loads categories, suits and suit items from an XML text asset once. Each score request
 * then discards every scene record that holds items and rebuilds those records through
 * setModelItem from what the dress controller currently has dressed. Each GameSceneScore then
 * computes its own points. Records that hold no items, such as those created by
 * setModelWithoutItem, survive the rebuild and keep their fixed score.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using UnityEngine;
using System.Xml;

public class GameScoreManager
{
	private static GameScoreManager mSharedInstance = null;
	
	private TallenorDressController mDressController;
	private Dictionary<string, GameCategoryModel> mCategorys;
	private Dictionary<string, GameSuitModel> mSuits;
	private Dictionary<string, GameSuitItemModel> mSuitItems;
	/// <summary>
	/// One score record per scene, keyed by the enum that StringToGameSceneNames returns or that
	/// setModelWithoutItem receives.
	/// </summary>
	private Dictionary<GameSceneNames, GameSceneScore> mSceneScores;
	
	
	
	//配置文件位置
	private static string ConfigFilePath = "scoreconfig";
	
	/// <summary>
	/// Gets the shared score.
	/// </summary>
	/// <value>
	/// The shared score.
	/// </value>
	public static GameScoreManager SharedScore
	{
		// Init runs once, right after construction, so the config is parsed only on the first
		// access.
		get {
			if (mSharedInstance == null) {
				mSharedInstance = new GameScoreManager ();
				mSharedInstance.Init ();
			}
			return mSharedInstance;
		}
	}
	
	private void Init()
	{
		Debug.Log("Score manager init");        //测试信息
		mCategorys = new Dictionary<string, GameCategoryModel>();
		mSuits = new Dictionary<string, GameSuitModel>();
		mSuitItems = new Dictionary<string, GameSuitItemModel>();
		mSceneScores = new Dictionary<GameSceneNames, GameSceneScore>();
		
		
		
		LoadScoreInfoDataFromXmlFile(ConfigFilePath);
		
		mDressController = TallenorDressController.SharedController;
	}
	
	private void LoadScoreInfoDataFromXmlFile(string pPath)
	{
		if (string.IsNullOrEmpty(pPath) == true)
		{
			Debug.LogError("score config file path is empty");
		}
		
		
		Debug.Log("pPath: "+pPath);
		
		// The asset is read as text and parsed as XML. The XPath queries below are absolute, so
		// the root element must be score_config.
		string pContent = Resources.Load(pPath).ToString();
		XmlDocument pXmlDoc = new XmlDocument();
		pXmlDoc.LoadXml(pContent);        //加载配置文件config
			
			
		XmlElement rootElement = null;
		rootElement = pXmlDoc.DocumentElement;
			//根节点
		XmlNodeList xmlNodes = null;
		xmlNodes = rootElement.SelectNodes("/score_config/categorys/category");
			//配置文件根节点的所有子节点
			
		foreach(XmlNode curNode in xmlNodes)
		{
			string sceneName = curNode.Attributes["scene_name"].Value;
			string categoryName = curNode.Attributes["category_name"].Value;
			int score = int.Parse(curNode.Attributes["score"].Value);
			
			GameCategoryModel curCategoryModel = new GameCategoryModel(sceneName, categoryName, score);
			// Categories are keyed by category name alone, so a second category with the same name
			// makes Dictionary.Add throw. The scene_name value is kept only inside the model.
			mCategorys.Add(categoryName, curCategoryModel);
		}
		
		xmlNodes = rootElement.SelectNodes("/score_config/suits/suit");
		// 获取Item根节点下面的所有子节点，并循环取得相应的值
		foreach(XmlNode curNode in xmlNodes)
		{
			
			string sceneName = curNode.Attributes["scene_name"].Value;
			string suitName = curNode.Attributes["suit_name"].Value;
			int score = int.Parse(curNode.Attributes["score"].Value);
			int limit = int.Parse(curNode.Attributes["limit"].Value);
			
			GameSuitModel curSuitModel = new GameSuitModel(sceneName, suitName, score, limit);
			mSuits.Add(suitName, curSuitModel);
			
			XmlNodeList curSuitItemNodes = null;
			curSuitItemNodes = curNode.SelectNodes("item");
			
			foreach(XmlNode curItemNode in curSuitItemNodes)
			{
				string itemName = curItemNode.Attributes["model_item"].Value;
				string categoryName = curItemNode.Attributes["category_name"].Value;
				// A missing category is only logged, and the item is still registered.
				if(!mCategorys.ContainsKey(categoryName))
				{
					Debug.LogError(itemName + " has no appropriate category");
				}
				GameSuitItemModel curSuitItemModel = new GameSuitItemModel(sceneName, suitName, score, limit, itemName);
				// A repeated item name is logged and skipped, so the item keeps its first suit.
				if(mSuitItems.ContainsKey(itemName))
				{
					Debug.LogError(itemName);
					continue;
				}
				mSuitItems.Add(itemName, curSuitItemModel);
			}
		}
	}
	
	/// <summary>
	/// 查询场景分数
	/// </summary>
	/// <param name='pSceneName'>
	/// P scene name.
	/// </param>
	public int SceneScore(GameSceneNames pGameScemeName)
	{
		// Records that hold items are dropped so they can be rebuilt from what is dressed now.
		// Their keys are collected first because a Dictionary can't be changed while it is being
		// enumerated.
		List<GameSceneNames> needReCreateObjects = new List<GameSceneNames>();
		foreach(KeyValuePair<GameSceneNames, GameSceneScore> kvp in mSceneScores)
		{
			if(kvp.Value.hasItem)
			{
				needReCreateObjects.Add(kvp.Key);
			}
		}
		
		foreach(GameSceneNames curGameSceneName in needReCreateObjects)
		{
			mSceneScores.Remove(curGameSceneName);
		}

		// Each dressed style item that has data from the controller is routed to its scene record;
		// null data is skipped.
		foreach(KeyValuePair<string, SkinnedMeshRenderer> curItemRendererInfo in mDressController.mDressedSytleItemLinkedRenderers)
		{
			string styleName = curItemRendererInfo.Key;
			TallenorDressStyleCategoryItemData styleCategoryInfo = mDressController.CurrStyleItemData(styleName);
			if(styleCategoryInfo != null)
			{
				setModelItem(styleCategoryInfo);	
			}
		}
		// A scene that has no record after the rebuild scores 0.
		if(mSceneScores.ContainsKey(pGameScemeName))
		{
			return mSceneScores[pGameScemeName].GetSceneScore(mCategorys,mSuits,mSuitItems);
		}
		
		return 0;
		
	}
	
	/**
	 * 计算总分
	 */
	public int TotalScore()
	{
		// Runs the same rebuild as SceneScore, then adds the points of every scene record,
		// including item-free records with a fixed score.
		List<GameSceneNames> needReCreateObjects = new List<GameSceneNames>();
			
		foreach(KeyValuePair<GameSceneNames, GameSceneScore> kvp in mSceneScores)
		{
			if(kvp.Value.hasItem)
			{
				needReCreateObjects.Add(kvp.Key);
			}
		}
		
		foreach(GameSceneNames curGameSceneName in needReCreateObjects)
		{
			mSceneScores.Remove(curGameSceneName);
		}
		
		foreach(KeyValuePair<string, SkinnedMeshRenderer> curItemRendererInfo in mDressController.mDressedSytleItemLinkedRenderers)
		{
			string styleName = curItemRendererInfo.Key;
			TallenorDressStyleCategoryItemData styleCategoryInfo = mDressController.CurrStyleItemData(styleName);
			if(styleCategoryInfo != null)
			{
				setModelItem(styleCategoryInfo);	
			}
		}
		//遍历所有场景内容，返回分值
		int totalScore = 0;
		foreach(GameSceneScore curSceneScore in mSceneScores.Values)
		{
			totalScore += curSceneScore.GetSceneScore(mCategorys,mSuits,mSuitItems);
		}
		return totalScore;
	}
	
	/// <summary>
	/// 动态的换装情况获取在这里实现
	/// </summary>
	/// <returns>
	/// The model item.
	/// </returns>
	/// <param name='pStyleCategoryItemData'>
	/// P style category item data.
	/// </param>
	private bool setModelItem(TallenorDressStyleCategoryItemData pStyleCategoryItemData)
	{
		string categoryName = pStyleCategoryItemData.StyleItemInfo.category;
		string itemName = pStyleCategoryItemData.linkedModelItemInfo.name;
		
		// The category decides the scene. An unknown category, or one whose scene string is
		// neither dressup nor makeup, yields None, and the item is ignored with false.
		GameSceneNames currSceneName = GameSceneNames.None;
		if(mCategorys.ContainsKey(categoryName))
		{
			currSceneName = StringToGameSceneNames(mCategorys[categoryName].SceneName);
		}
		if(currSceneName == GameSceneNames.None)
		{
			return false;
		}
		// AddSceneCategary and AddSceneItem ignore duplicates, so a category or item that is added
		// twice is counted once.
		if(mSceneScores.ContainsKey(currSceneName))
		{
			mSceneScores[currSceneName].AddSceneCategary = categoryName;
			mSceneScores[currSceneName].AddSceneItem = itemName;
		}
		else
		{
			GameSceneScore currSceneScoreItem = new GameSceneScore(currSceneName,0);
			currSceneScoreItem.AddSceneCategary = categoryName;
			currSceneScoreItem.AddSceneItem = itemName;
			mSceneScores.Add(currSceneName, currSceneScoreItem);
		}
		return true;
	}
	
	/// <summary>
	///  妆容用，直接存储妆容场景分数，与换装场景独立
	/// </summary>
	/// <param name='pSceneName'>
	/// P scene score.
	/// </param>
	/// <param name='pScore'>
	/// P score.
	/// </param>
	public void setModelWithoutItem(GameSceneNames pSceneName,int pScore)
	{
		// For an existing record only the fixed score changes; its category and item lists stay as
		// they are.
		if(mSceneScores.ContainsKey(pSceneName))
		{
			mSceneScores[pSceneName].SceneScore = pScore;
		}
		else
		{
			GameSceneScore pSceneScore = new GameSceneScore(pSceneName, pScore);
			mSceneScores.Add(pSceneName, pSceneScore);
		}
	}
	
	/// <param name='pStringSceneName'>
	/// P string scene name.
	/// </param>
	private GameSceneNames StringToGameSceneNames(string pStringSceneName)
	{	
		// The match against the config's scene_name is exact and case-sensitive; any other text
		// maps to None.
		if(pStringSceneName == "dressup")
		{
			return GameSceneNames.DressUp;
		}
		else if(pStringSceneName == "makeup")
		{
			return GameSceneNames.MakeUp;
		}
		return GameSceneNames.None;
	}
}
