using UnityEngine;

/// <summary>
/// 人物UI换装按钮属性记录
/// </summary>
public class GameUIButtonRecordScript : MonoBehaviour 
{
	
	private UISprite selfRecordUiSprite;
	
	/// <summary>
	/// 施加在人物上的换装物品需要用到的材质球
	/// </summary>
	public UIAtlas targetReplaceAtlas;
	
	/// <summary>
	/// 施加在人物上的换装物品需要用到的化妆阶段
	/// </summary>
	public MakeupStepType selfMakeupStepType;
	
	/// <summary>
	/// 施加在人物上的换装物品的位置偏移量
	/// </summary>
	public Vector3 targetOffSetPos;
	
	/// <summary>
	/// 施加在人物上的换装物品的本地旋转量
	/// </summary>
	public Vector3 targetLocalEulr;
	
	/// <summary>
	/// 施加在人物上的换装物品的工作台坐标点
	/// </summary>
	public Vector3 targetWorkPos;
	
	void Start () 
	{
		// The sprite is cached in Start, so the property returns null when read before Start has
		// run.
		selfRecordUiSprite = this.transform.GetComponent<UISprite>();
	}
	
	
	public UISprite SelfRecordUISprite
	{
		get
		{
			return selfRecordUiSprite;
		}
	}
}
