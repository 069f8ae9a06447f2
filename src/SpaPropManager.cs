/*
 * Loads the spa prop configuration from an XML text asset into category models, each of which owns
 * a list of item models. The manager's constructor reads the asset and hands the categorys node to
 * SpaPropModelKit. The kit copies category and item attributes into fields and gives missing
 * attributes an empty, zero, false or fixed enum default. An item model later builds its brush,
 * mask and pattern from its mask path, applies them to a paint kit and releases them again.
 */
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.MakeupSalon;
using System.Xml;
using System;

public class SpaPropManager {
	
	private List<SpaCategoryPropModel> mSpaCategoryPropModels;
	private static string ConfigFilePath = "SpaPropConfigs";
	
	public SpaPropManager()
	{
		mSpaCategoryPropModels = new List<SpaCategoryPropModel>();
		LoadSpaRootPropInfoDataFromXmlFile(ConfigFilePath);
	}
	
	private void LoadSpaRootPropInfoDataFromXmlFile(string pPath)
	{
		string pContent = Resources.Load(pPath).ToString();

		XmlDocument pXmlDoc = new XmlDocument();
		pXmlDoc.LoadXml(pContent);
		
		if(null == pXmlDoc)
		{
			Debug.LogError ("doc is null.");
			return;
		}
		XmlElement rootElement = null;
		
		rootElement = pXmlDoc.DocumentElement;
			//根节点
		XmlNode mSpaXmlNode = null;
		// The path is absolute, so the document's root element itself must be named categorys; its
		// category children become the models.
		mSpaXmlNode = rootElement.SelectSingleNode("/categorys"); //配置文件根节点的所有子节点

		SpaPropModelKit.LoadSpaCategoryPropInfoDataFromXmlFile(mSpaCategoryPropModels, mSpaXmlNode);
	}
	
	public List<SpaCategoryPropModel> SpaCategoryPropModels()
	{
		return mSpaCategoryPropModels;
	}

	/// <summary>
	/// Returns the item count of the first category whose name matches exactly, or 0 when no name
	/// matches.
	/// </summary>
	public int CategoryItemNum(string pCategoty)
	{
		int returnNum = 0;
		foreach(SpaCategoryPropModel tmpModel in mSpaCategoryPropModels)
		{
			if(tmpModel.category == pCategoty)
			{
				returnNum = tmpModel.mItems.Count;
				return returnNum;
			}
		}
		return returnNum;
	}
}


/// <summary>
/// 类型的基础信息
/// </summary>
public class SpaCategoryPropModel
{
	public string category;//类型名称
	public int layer;//类型对应的刷子层
	public int texLayer; //类型对用的图片层
	public string initPaint;
	
	/// <summary>
	/// Filled by LoadSpaItemPropInfoDataFromXmlFile; Items returns this same list.
	/// </summary>
	public List<SpaItemPropModel> mItems;
	
	public SpaCategoryPropModel ()
	{
		mItems = new List<SpaItemPropModel>();
	}
	public List<SpaItemPropModel> Items {
		get {
			return mItems;
		}
	}
}

/// <summary>
/// 物品的数据信息
/// </summary>
public class SpaItemPropModel
{
	public string name;//物品名称
	public OperateMode operateMode;//操作行为
	public float brushSize;//刷子大小
	public string paintMask; //掩膜贴图路径
	public bool erase;//操作为删除
	/// <summary>
	/// Points back to the owning category and is set during loading.
	/// </summary>
	public SpaCategoryPropModel mSpaCategoryPropModel;
	public string textureUI;//ui贴图名称
	public string textureProp;//产生物体贴图名称
	public Vector3 texturePos;//产生物体的位置
	public Vector3 resPointPos;//星星产生位置
	public string voice;//产生的服装对应的音频
	public TallenorMakeupPaintKit PaintKit;//类型对应的绘画器,需要外面赋值
	public GameObject mInstance;//产生物体
	
	public int layer;//物体对应的渲染层
	public int texLayer; //图片对用的图片层
	
	public  TallenorMakeupPattern.FillMode mFillMode;
	public  TallenorMakeupBrush 		  mTallenorMakeupBrush;		  //画刷
	public  TallenorMakeupMask 			  mTallenorMakeupMask;  	  //掩膜
	public  TallenorMakeupPattern 		  mTallenorMakeupPattern; //图案
	
	/// <summary>
	/// Stops InitPaintKitDates from loading textures again until DestoryPaintKit clears this flag.
	/// </summary>
	private bool hasInitPaintKitData;
	
	
	public SpaItemPropModel()
	{
		mInstance = null;
		mSpaCategoryPropModel = null;
		PaintKit = null;
		
		hasInitPaintKitData = false;
	} 
	
	public GameObject Instance
	{
		get {
			return mInstance;
		}
		set {	
			mInstance = value;
		}
	}
	
	public void InitPaintKitDates()
	{
		// Nothing is built without a mask path, and nothing is rebuilt once it has been built.
		if(paintMask == null)
		{
			return;
		}
		
		if(hasInitPaintKitData)
		{
			return;
		}
		
		// The mask texture feeds both the mask and the pattern; the brush texture always comes
		// from the resource brush/brush.
		Texture2D maskTexture = Resources.Load(paintMask) as Texture2D;
		
		mTallenorMakeupBrush = new TallenorMakeupBrush(Resources.Load("brush/brush") as Texture2D);
		mTallenorMakeupMask = new TallenorMakeupMask(maskTexture);
		mTallenorMakeupPattern = new TallenorMakeupPattern(maskTexture, mFillMode);
		
		hasInitPaintKitData = true;
	}
	
	/// <summary>
	/// Expects InitPaintKitDates to have run, because this installs the brush, mask and pattern
	/// built there. The brush size is the mask width times brushSize: a 64-wide mask with brushSize
	/// 0.5 gives 32. A null kit leaves PaintKit unchanged.
	/// </summary>
	public void InitPaintKit(TallenorMakeupPaintKit pPaintKit)
	{
		if(pPaintKit != null)
		{
			pPaintKit.SetCurrentCanvasLayer(layer);
			pPaintKit.CurrentBrush = mTallenorMakeupBrush;
			pPaintKit.CurrentBrush.Size = mTallenorMakeupBrush.MaskWidth * brushSize;
			pPaintKit.CurrentPaintMask = mTallenorMakeupMask;
			pPaintKit.CurrentPattern = mTallenorMakeupPattern;
			pPaintKit.IsEraseMode = erase;
			
			PaintKit = pPaintKit;
		}
	}
	
	public void DestoryPaintKit()
	{
		// Only an item that was given a kit is reset, and the next InitPaintKitDates call rebuilds
		// from the mask. Unloading unused assets and collecting afterwards let the released
		// textures be freed.
		if(PaintKit!=null)
		{
			PaintKit = null;
			mTallenorMakeupBrush = null;
			mTallenorMakeupMask = null;
			mTallenorMakeupPattern = null;
			hasInitPaintKitData = false;
			
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}
}

public static class SpaPropModelKit
{
	/// <summary>字符类型值</summary>
	public static string StringNodeValue(XmlNode pNode, string pAttribute)
	{
		return ((pNode.Attributes[pAttribute] != null) ? pNode.Attributes[pAttribute].Value : string.Empty);
	}
	
	/// <summary>整形类型值</summary>
	public static int IntNodeValue(XmlNode pNode, string pAttribute)
	{
		// Convert.ToInt32 parses with the current culture and throws on text that isn't a number;
		// a missing attribute gives 0.
		return ((pNode.Attributes[pAttribute] != null) ? Convert.ToInt32(pNode.Attributes[pAttribute].Value) : 0);
	}
	
	/// <summary>浮点类型值</summary>
	public static float FloatNodeValue(XmlNode pNode, string pAttribute)
	{
		// Parses with the current culture; a missing attribute gives 0.
		return ((pNode.Attributes[pAttribute] != null) ? Convert.ToSingle(pNode.Attributes[pAttribute].Value) : 0);
	}
	
	/// <summary>布尔类型值</summary>
	public static bool BoolNodeValue(XmlNode pNode, string pAttribute)
	{
		if(pNode.Attributes[pAttribute] == null)
		{
			return false;
		}
		// Only the exact lowercase text true gives true; True or 1 give false.
		if(pNode.Attributes[pAttribute].Value == "true")
		{
			return true;
		}
		return false;
	}
	
	/// <summary>操作模式</summary>
	public static OperateMode OperateModeNodeValue(XmlNode pNode, string pAttribute)
    {
		if(pNode.Attributes[pAttribute] == null)
		{
			return OperateMode.none;
		}
		// Matching is exact and case-sensitive; any unknown text gives none.
		if(pNode.Attributes[pAttribute].Value == "add")
		{
			return OperateMode.add;
		}
		if(pNode.Attributes[pAttribute].Value == "update")
		{
			return OperateMode.update;
		}
		if(pNode.Attributes[pAttribute].Value == "delete")
		{
			return OperateMode.delete;
		}
		return OperateMode.none;
	}
	
	/// <summary>图集类型</summary>
	public static AtlasType AtlasTypeNodeValue(XmlNode pNode, string pAttribute)
    {
		if(pNode.Attributes[pAttribute] == null)
		{
			return AtlasType.None;
		}
		// UI maps to Ui and Prop maps to Prop; any other text gives None.
		if(pNode.Attributes[pAttribute].Value == "UI")
		{
			return AtlasType.Ui;
		}
		if(pNode.Attributes[pAttribute].Value == "Prop")
		{
			return AtlasType.Prop;
		}
		return AtlasType.None;
	}
	
	public static Vector3 Vector3NodeValue(XmlNode pNode, string pAttribute)
	{
		Vector3 value = Vector3.zero ;
		if(pNode.Attributes[pAttribute] == null)
		{
			return value;
		}
		string nodeValue = pNode.Attributes[pAttribute].Value;
		if(nodeValue!=null)
		{
			// Expects three comma-separated numbers, so 1,2.5,0 gives (1, 2.5, 0). Empty pieces
			// are dropped, so 1,,2,3 gives (1, 2, 3). Fewer than three pieces throws
			// IndexOutOfRangeException.
			string[] t=nodeValue.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
			value.x = float.Parse(t[0]);
			value.y = float.Parse(t[1]);
			value.z = float.Parse(t[2]);
			return value;
		}
		return value;
	}
	
	public static TallenorMakeupPattern.FillMode FillModeNodeValue(XmlNode pNode, string pAttribute)
    {
		if(pNode.Attributes[pAttribute] == null)
		{
			return TallenorMakeupPattern.FillMode.CanvasArea;
		}
		// The value is lower-cased first, so BrushArea and brusharea both match; missing or
		// unknown text gives CanvasArea.
		switch(pNode.Attributes[pAttribute].Value.ToLower())
		{
		case "canvasarea":
			return TallenorMakeupPattern.FillMode.CanvasArea;
		case "brusharea":
			return TallenorMakeupPattern.FillMode.BrushArea;
		default:
			return TallenorMakeupPattern.FillMode.CanvasArea;
		}
	}
	
	public static void LoadSpaItemPropInfoDataFromXmlFile(SpaCategoryPropModel pSCPM, XmlNode pNode)
	{
		// Only the direct item children of the category node are read, and they are appended in
		// document order.
		XmlNodeList pXmlNodeList = pNode.SelectNodes("item");

			foreach (XmlNode childNode in pXmlNodeList)
			{
				SpaItemPropModel SPM=new SpaItemPropModel();
			
				SPM.name = StringNodeValue(childNode, "name");
				SPM.operateMode = OperateModeNodeValue(childNode, "operateMode");
				SPM.brushSize = FloatNodeValue(childNode, "brushsize");
				SPM.paintMask = StringNodeValue(childNode, "maskpath");
				// erase is true only when operateMode is delete.
				SPM.erase = (OperateModeNodeValue(childNode, "operateMode") == OperateMode.delete ? true : false);
				SPM.textureUI = StringNodeValue(childNode, "uiname");
				SPM.textureProp = StringNodeValue(childNode, "propname");
				SPM.texturePos = Vector3NodeValue(childNode,"proppos");
				SPM.resPointPos = Vector3NodeValue(childNode, "pointpos");
				SPM.voice = StringNodeValue(childNode,"voice");
				SPM.layer = IntNodeValue(childNode, "layer");
				SPM.texLayer = IntNodeValue(childNode, "tex_layer");		
				SPM.mFillMode = FillModeNodeValue(childNode, "fillMode");
				SPM.mSpaCategoryPropModel = pSCPM;
				pSCPM.mItems.Add(SPM);
			}
	}
	
	public static void LoadSpaCategoryPropInfoDataFromXmlFile(List<SpaCategoryPropModel> pListSCPM, XmlNode pNode)
	{
		XmlNodeList pXmlNodeList = null;

		pXmlNodeList = pNode.SelectNodes("category");

			foreach (XmlNode childNode in pXmlNodeList)
			{
				SpaCategoryPropModel SPM=new SpaCategoryPropModel();
				
				SPM.category = StringNodeValue(childNode, "name");
				SPM.layer = IntNodeValue(childNode, "layer");
				SPM.texLayer = IntNodeValue(childNode, "tex_layer");
				SPM.initPaint = StringNodeValue(childNode, "initPaint");
				// Items are loaded before the category is appended, so each category enters the
				// list already filled.
				LoadSpaItemPropInfoDataFromXmlFile(SPM, childNode);
				pListSCPM.Add(SPM);	
			
			}
	}
}
