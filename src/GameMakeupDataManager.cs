/*
 * Holds the settings for one makeup step, which GameMakeupController.SetMakeupData loads into the
 * paint kit. It also defines a lazily created shared manager.
 */
using UnityEngine;
using TallenorCommon.MakeupSalon;

public class MakeupStepData
	{
	public MakeupStepType stepType;
	public string stepName;
	public int layerId;
	public Texture2D brushMask;
	public Texture2D eraseMask;
	public Texture2D canvasMask;
	public Texture2D patternMask;
	public TallenorMakeupPattern.FillMode patternFillMode;
	}


public class GameMakeupDataManager
	{
	private static GameMakeupDataManager mSharedManager = null;

	public static GameMakeupDataManager SharedManager 
	{
		get
		{
			// Created on first access and reused afterwards.
			if (mSharedManager == null)
			{
				mSharedManager = new GameMakeupDataManager();
			}

			return mSharedManager; 
		}
	}
}
