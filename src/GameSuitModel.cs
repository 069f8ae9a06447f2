/// <summary>
/// A suit from the score config: its scene, name, bonus score and the item count needed for the
/// bonus.
/// </summary>
public class GameSuitModel 
{
	protected string mSceneName; //场景名称
	protected string mSuitName;//套装名称
	protected int mScore;//最终分数
	protected int mLimit;//达到满足套装时的物品数量
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSuitModel"/> class.
	/// </summary>
	/// <param name='pSceneName'>
	/// P scene name.
	/// </param>
	/// <param name='pSuitName'>
	/// P suit name.
	/// </param>
	/// <param name='pScore'>
	/// P score.
	/// </param>
	/// <param name='pLimit'>
	/// P limit.
	/// </param>
	public GameSuitModel(string pSceneName, string pSuitName, int pScore, int pLimit)
	{
		mSceneName = pSceneName;
		mSuitName = pSuitName;
		mScore = pScore;
		mLimit = pLimit;
	}
	
	public string SceneName 
	{
		get{ 
			return mSceneName;
		}
	}
	
	public string SuitName 
	{
		get{ 
			return mSuitName;
		}
	}
	
	public int Score 
	{
		get{ 
			return mScore;
		}
	}
	
	public int Limit 
	{
		get{ 
			return mLimit;
		}
	}
}

/// <summary>
/// One config item tied to a suit, carrying a copy of the suit's fields.
/// </summary>
public class GameSuitItemModel: GameSuitModel
{	
	private string mItemName;//获取返回值动态分析的物品名称
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSuitItemModel"/> class.
	/// </summary>
	/// <param name='pSceneName'>
	/// P scene name.
	/// </param>
	/// <param name='pSuitName'>
	/// P suit name.
	/// </param>
	/// <param name='pScore'>
	/// P score.
	/// </param>
	/// <param name='pLimit'>
	/// P limit.
	/// </param>
	/// <param name='pItemName'>
	/// P item name.
	/// </param>
	public GameSuitItemModel(string pSceneName, string pSuitName, int pScore, int pLimit,string pItemName):base(pSceneName, pSuitName, pScore, pLimit)
	{		
		// These repeat what the base constructor already set.
		mSceneName = pSceneName;
		mSuitName = pSuitName;
		mScore = pScore;
		mLimit = pLimit;
		mItemName = pItemName;
	}
	
	public string ItemName 
	{
		get{ 
			return mItemName;
		}
	}
}
