/// <summary>
/// Running count of worn items that belong to one suit.
/// </summary>
public class GameSuitNum {
	
	/// <summary>
	/// 该赛场sceneName下的suitName中的物品个数的统计
	/// </summary>
	public string name ;         //套装名字
	public GameSuitModel model;  //套装信息
	public int count = 0;        //实时个数
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSuitNum"/> class.
	/// </summary>
	/// <param name='pName'>
	/// P name.
	/// </param>
	/// <param name='pModel'>
	/// P model.
	/// </param>
	public GameSuitNum(string pName, GameSuitModel pModel)
	{
		name = pName;
		model = pModel;
		// Starts at 1 because it is made when the first item of the suit is seen.
		count = 1; 
	}
}
