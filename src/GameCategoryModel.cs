/*
 * Holds one scoring category read from the score config: its scene, its name and its score, plus a
 * style name that defaults to empty. All values are fixed at construction.
 */
using System;

public class GameCategoryModel
{
	private String mSceneName; //场景名字
	private String mCategoryName;//服装种类名字
	private int mScore; //分数
	private String mStyleName; //清单里面的名字，用于筛选服装的大类
	//该构造函数只在读取xml文件时使用，所以暂时没有获取清单类型的接口
	public GameCategoryModel(String pSceneName,String pCategoryName,int pScore,String pStyleName = "")
	{
		mSceneName = pSceneName;
		mCategoryName = pCategoryName;
		mScore = pScore;
		mStyleName = pStyleName;
	}
	
	public String SceneName 
	{
		get{ 
			return mSceneName;
		}
	}
	
	public String CategoryName 
	{
		get{ 
			return mCategoryName;
		}
	}
	
	public int Score 
	{
		get{ 
			return mScore;
		}
	}
	
	public String StyleName 
	{
		get{ 
			return mStyleName;
		}
	}
}
