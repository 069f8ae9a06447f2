/*
 * Holds the game's shared configuration and saved progress in one lazily created object: animation
 * and music tables, dress, makeup and spa category tables, preset player and groom data, spa mark
 * positions, store products, and the counters, flags and unlocks kept in PlayerPrefs. SharedData
 * creates the instance, and Init must then run once, filling the tables in a fixed order because
 * later steps read earlier ones: category names feed the player presets and asset registration,
 * and the scene-limit table and product list must exist before LoadRecord reads saved state into
 * them. Values that gate content (invitation count, scene unlocks, ad removal, daily-present date)
 * are stored under hashed keys beside a verification word built from EncryptionPrefix plus the
 * value, and are read back only when the two match. Invitation flags set from other scenes decide
 * which popup GetNextMessageType reports, and purchases and user-group migration update product
 * state through the billing plugin.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;

/// <summary>
/// One object serves the whole game through SharedData; every table below stays null until Init has
/// run, so lookups made before Init throw NullReferenceException.
/// </summary>
public class GameData {
	#region Construct

	/// 数据版本，每次存储新数据要修改此值
	private const int RECORD_VERSION = 1;

	/// <summary>
	/// Maps an animation type to a single clip; filled only by InitSceneAnimData, which Init calls
	/// last, so GameSceneAnimDatas fails until Init finishes.
	/// </summary>
	private Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData> mGameSceneAnimDatas ;
	/// <summary>
	/// Maps an animation type to a list of clips; lists may hold repeated entries, and the repeats
	/// count as separate items for anyone picking by index.
	/// </summary>
	private Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>> mGameScenePlayerAnimDatas ;
	
	/// <summary>
	/// Maps an audio type to one clip id string; a missing type reads back as string.Empty through
	/// GameSceneAudioClipData.
	/// </summary>
	private Dictionary<GameAudioClipType, string> mGameSceneAudioClipDatas ;
	/// <summary>
	/// Maps an audio type to a list of clips; it is created empty in
	/// InitClinicAndParkSceneAudioData and nothing shown here adds to it, so lookups return null
	/// unless other code fills it.
	/// </summary>
	private Dictionary<GameAudioClipType, List<GameSceneSimpleAudioData>> mGameSceneAudioClipListData;
	private List<GameSceneSimpleAudioData> mRaceSceneAudioClipDatas;
	private List<GameSceneSimpleAudioData> mClinicSceneAudioClipDatas;
	private List<GameSceneSimpleAudioData> mShowerSceneAudioClipDatas;
	
	private List<GameSceneSimpleAnimData> mParkStandPosAnims ;
	private List<GameSceneSimpleAnimData> mParkLiePosAnims ;


	/// <summary>
	/// Base idle clip for the full-body players (dress, photo, dance, carpet, cup); the same
	/// instance is shared by all of them.
	/// </summary>
	private TallenorRoleIdleAnimData mCharacterBasicIdleAnimData ;
	public TallenorRoleIdleAnimData mCharacterFaceIdleAnimData ;
	private TallenorRoleIdleAnimData mCharacterDanceMusicAnimData ;
	public TallenorRoleIdleAnimData[] mCharacterDanceEntanceAnimDatas ;
	public TallenorRoleIdleAnimData[] mCharacterDanceEntanceCycleAnimDatas ;
	public TallenorRoleIdleAnimData[] mCharacterGroomInvitationAnimDatas;
	public TallenorRoleIdleAnimData mCharacterBow;    					//鞠躬
	public TallenorRoleIdleAnimData mCharacterReBow;   					//再次鞠躬
	public TallenorRoleIdleAnimData mCharacterLookUp;		 			//向上看
	public TallenorRoleIdleAnimData mCharacterReLookUp;		 			//再次向上看
	public TallenorRoleIdleAnimData mCharacterClosedEyes;				//闭眼
	public TallenorRoleIdleAnimData mCharacterOpenEyes;					//睁眼
	public TallenorRoleIdleAnimData mCharacterFaceSee;					//正面看
	public TallenorRoleIdleAnimData mCharacterPain;						//疼痛
	public TallenorRoleIdleAnimData mCharacterSmell;					//闻气味
	public TallenorRoleIdleAnimData mCharacterLeftORRight;				//左右看
	public TallenorRoleIdleAnimData mCharacterOpenEyeAfterSteam;		//睁眼（正面看）
	public TallenorRoleIdleAnimData mCharacterCloseEyeAfterSteam;		//闭眼（正面看）
	public TallenorRoleIdleAnimData mCharacterRolePress;		 		//按压
	public TallenorRoleIdleAnimData mCharacterChoosePlayerBase;			//基础动画	
	public TallenorRoleIdleAnimData mMakeupPaintingAnim;				//画脸
	public TallenorRoleIdleAnimData gGroomInitAnim;						//初始动画

	/// <summary>
	/// Pose lists handed to the player-data objects below; the player objects keep references, so
	/// changing a list after InitMainCharacerInfos changes what those players use.
	/// </summary>
	private List<TallenorRoleIdleAnimData> mCharacterDressPoseAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterMakeupPoseAnimDatas;
	private List<TallenorRoleIdleAnimData> mCharacterSpaEyePoseAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterSpaPoseAnimDatas;

	private List<TallenorRoleIdleAnimData> mCharacterCarpetPoseAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterGetOffAnimDatas;
	private List<TallenorRoleIdleAnimData> mCharacterCarpetWaveAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterPhotoPoseAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterDancePoseAnimDatas ;
	public List<TallenorRoleIdleAnimData> mCharacterPlayerChoosePoseAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterWalkStopAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterCupRandomAnimDatas ;
	private List<TallenorRoleIdleAnimData> mCharacterLoseAnimDatas ;

	/// <summary>
	/// Each player-data object pairs a switch mode, a float setting, a base idle clip and a pose
	/// list; the public properties further down hand out these same instances, not copies.
	/// </summary>
	private TallenorRoleIdleAnimPlayerData mCharacterDressPoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterMakeupPoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterSpaEyeAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterRoleAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterSpaAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterPhotoPoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterDancePoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterDanceMusicAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetPoseOneByOneData ;
	private TallenorRoleIdleAnimPlayerData mCharacterRedCarpetGetOffData ;
	private TallenorRoleIdleAnimPlayerData mCharacterCupIdelAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterCupPoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterCupLoseAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mCharacterPlayerChooseAnimPlayerData ;

	private TallenorRoleIdleAnimPlayerData mFansSignInAnimPlayerData ;
	private TallenorRoleIdleAnimPlayerData mFansSigningAnimPlayerData;

	/// <summary>
	/// Builds the simple scene animation tables and then the audio tables; Init calls it last,
	/// after LoadRecord and InitRoleData, so nothing earlier in Init may read these tables.
	/// </summary>
	private void InitSceneAnimData() {

		this.mGameSceneAnimDatas = new Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData>() ;
		this.mGameScenePlayerAnimDatas = new Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>>() ;
		
		// The second argument is a clip id string; an idle entry carries string.Empty.
		this.mGameSceneAnimDatas.Add(GameCharacterAnimType.Common_Idle , new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		this.mGameSceneAnimDatas.Add(GameCharacterAnimType.Dress_Shang , new GameSceneSimpleAnimData("shang" , "3.4")) ;
		this.mGameSceneAnimDatas.Add(GameCharacterAnimType.Dress_Xia , new GameSceneSimpleAnimData("xia" , "3.5")) ;

		// Three named poses followed by three identical idle entries make a six-entry list, half
		// of which is the idle name.
		List<GameSceneSimpleAnimData> dressPoseSceneAnimDatas = new List<GameSceneSimpleAnimData>() ;
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("feiwen" , "3.3")) ;
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("hi" , "3.1")) ;
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("no" , "3.6")) ;
		
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		dressPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		
		this.mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Dress_Pos , dressPoseSceneAnimDatas) ;
		
		List<GameSceneSimpleAnimData> photoPoseSceneAnimDatas = new List<GameSceneSimpleAnimData>() ;
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("pose1" , string.Empty)) ;
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("pose2" , string.Empty)) ;
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("pose3" , string.Empty)) ;
		
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		photoPoseSceneAnimDatas.Add(new GameSceneSimpleAnimData("breathe" , string.Empty)) ;
		
		this.mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Photo_SinglePos , photoPoseSceneAnimDatas) ;
		
		
		List<GameSceneSimpleAnimData> wantStandDatas = new List<GameSceneSimpleAnimData>() ;
		wantStandDatas.Add(new GameSceneSimpleAnimData("idle" , string.Empty)) ;
		wantStandDatas.Add(new GameSceneSimpleAnimData("dress_04" , "5.04")) ;

		
		// Audio tables are built here rather than in Init, so they exist only after
		// InitSceneAnimData has run.
		InitClinicAndParkSceneAudioData() ;
	}
	
	/// <summary>
	/// ContainsKey guards the indexer, so an unknown type yields null instead of
	/// KeyNotFoundException; callers must null-check.
	/// </summary>
	public GameSceneSimpleAnimData GameSceneAnimDatas(GameCharacterAnimType pType) {
		if (this.mGameSceneAnimDatas.ContainsKey(pType)) {
			return this.mGameSceneAnimDatas[pType] ;
		}
		return null ;
	}
	
	/// <summary>
	/// Returns the stored list itself; a caller that edits it changes the table for everyone.
	/// Unknown types give null.
	/// </summary>
	public List<GameSceneSimpleAnimData> GameScenePlayerAnimDatas(GameCharacterAnimType pType) {
		if (this.mGameScenePlayerAnimDatas.ContainsKey(pType)) {
			return this.mGameScenePlayerAnimDatas[pType] ;
		}
		return null ;
	}
	
	/// <summary>
	/// Draws a fresh clip on every call rather than reading a table, so two calls can return
	/// different clips.
	/// </summary>
	public GameSceneSimpleAnimData GamePhotoSceneDoubleBrideAnimDatas() {
		// Range with int arguments excludes the upper bound, so tmpRoll is 0 to 9; values 0 to 4
		// pick one of five named clips, each with a 1 in 10 chance.
		int tmpRoll = UnityEngine.Random.Range(0 , 10) ;
		string tmpAnimName = string.Empty ;
		switch (tmpRoll) {
		case 0:
			tmpAnimName = "photo_001" ;
			break;
		case 1:
			tmpAnimName = "photo_02_001" ;
			break ;
		case 2:
			tmpAnimName = "photo_003" ;
			break ;
		case 3:
			tmpAnimName = "photo_004" ;
			break ;
		case 4:
			tmpAnimName = "photo_005" ;
			break ;
		// Rolls 5 to 9 land here, so the breathing clip comes back half the time; adding a case
		// above lowers that share by 10 percent per case.
		default:
			tmpAnimName = "breath_01" ;
			break ;
		}
		
		// A new object is built per call, so callers may keep or change it without touching any
		// shared state.
		return new GameSceneSimpleAnimData(tmpAnimName , string.Empty) ;
	}
	
	/// <summary>
	/// Recreates the two audio dictionaries and the clinic list, discarding any earlier contents;
	/// calling it again resets them.
	/// </summary>
	private void InitClinicAndParkSceneAudioData() {
		mGameSceneAudioClipDatas = new Dictionary<GameAudioClipType, string>();
		mGameSceneAudioClipListData = new Dictionary<GameAudioClipType, List<GameSceneSimpleAudioData>>();

		mClinicSceneAudioClipDatas = new List<GameSceneSimpleAudioData>();

		// The None type is given a clip id, so asking for GameAudioClipType.None returns that id,
		// not string.Empty.
		mGameSceneAudioClipDatas.Add(GameAudioClipType.None , "5.01") ;
	}

	/// <summary>
	/// Returns string.Empty for a type with no entry, so callers test with string.IsNullOrEmpty
	/// rather than for null.
	/// </summary>
	public string GameSceneAudioClipData(GameAudioClipType pType) {
		if (this.mGameSceneAudioClipDatas.ContainsKey(pType)) {
			return this.mGameSceneAudioClipDatas[pType] ;
		}
		return string.Empty ;
	}

	/// <summary>
	/// Unknown types return null, unlike GameSceneAudioClipData, which returns an empty string.
	/// </summary>
	public List<GameSceneSimpleAudioData> GameSceneAudioClipListDatas(GameAudioClipType pType) {
		if (this.mGameSceneAudioClipListData.ContainsKey(pType)) {
			return this.mGameSceneAudioClipListData[pType] ;
		}
		return null ;
	}

	/// <summary>
	/// Returns the field as is; it is not assigned anywhere in the code shown, so callers must
	/// handle null.
	/// </summary>
	public List<GameSceneSimpleAudioData> GameRaceAudioClipListData {
		get {
			return this.mRaceSceneAudioClipDatas ;
		}
	}

	/// <summary>
	/// Returns the list created in InitClinicAndParkSceneAudioData; it starts empty and is shared
	/// with every caller.
	/// </summary>
	public List<GameSceneSimpleAudioData> GameHospitalAudioClipListData {
		get {
			return this.mClinicSceneAudioClipDatas ;
		}
	}

	public List<GameSceneSimpleAudioData> GameShowerAudioClipListData {
		get {
			return this.mShowerSceneAudioClipDatas ;
		}
	}

	/// 骨骼根节点名
	public string CharacterRootBoneName {
		get {
			return "doll";
		}
	}

	/// <summary>
	/// Each of these properties returns the stored player-data object without a copy, and each
	/// reads null until InitMainCharacerInfos has run.
	/// </summary>
	public TallenorRoleIdleAnimPlayerData CharacterDressPoseAnimPlayerData {
		get {
			return this.mCharacterDressPoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterMakeupPoseAnimPlayerData {
		get {
			return this.mCharacterMakeupPoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterRoleAnimPlayerData {
		get {
			return this.mCharacterRoleAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterSpaAnimPlayerData {
		get {
			return this.mCharacterSpaAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterSpaEyeAnimPlayerData {
		get {
			return this.mCharacterSpaEyeAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterPhotoPoseAnimPlayerData {
		get {
			return this.mCharacterPhotoPoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterDancePoseAnimPlayerData {
		get {
			return this.mCharacterDancePoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterDanceMusicAnimPlayerData {
		get {
			return this.mCharacterDanceMusicAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterRedCarpetAnimPlayerData {
		get {
			return this.mCharacterRedCarpetAnimPlayerData;
		}
	}
	
	public TallenorRoleIdleAnimPlayerData CharacterRedCarpetOneByOnePlayerData {
		get {
			return this.mCharacterRedCarpetPoseOneByOneData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterRedCarpetGetOffData {
		get {
			return this.mCharacterRedCarpetGetOffData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterCupIdelAnimPlayerData {
		get {
			return this.mCharacterCupIdelAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterCupPoseAnimPlayerData {
		get {
			return this.mCharacterCupPoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterCupLosePlayerData {
		get {
			return this.mCharacterCupLoseAnimPlayerData;
		}
	}

	public TallenorRoleIdleAnimPlayerData CharacterPlayerChoosePlayerData {
		get {
			return this.mCharacterPlayerChooseAnimPlayerData;
		}
	}

	
	/// <summary>
	/// Creates every clip and player-data object, builds the pose lists from the clips, then wires
	/// them into player objects; the lists must be built before the player objects that take them,
	/// since each player stores the list reference it receives.
	/// </summary>
	private void InitMainCharacerInfos() {
		this.mCharacterBasicIdleAnimData = new TallenorRoleIdleAnimData("breathe" , null , null) ;

		this.mCharacterFaceIdleAnimData = new TallenorRoleIdleAnimData("face_breathe" , null , null) ;

		// Base clip for the player-choose screen; it feeds mCharacterPlayerChooseAnimPlayerData at
		// the end of this method.
		this.mCharacterChoosePlayerBase =  new TallenorRoleIdleAnimData("breathinganimation" , null , null) ;	
		// Clips that play a sound get an audio-data object holding a clip id and a flag; clips
		// without sound pass null.
		this.mMakeupPaintingAnim = new TallenorRoleIdleAnimData("face_lianhui" , new TallenorRoleIdleAnimAudioData("3.15" ,false) , null) ;
		gGroomInitAnim = new TallenorRoleIdleAnimData("inviting_init" , null , null);

		mCharacterBow = new TallenorRoleIdleAnimData ("face_headdown", null , null);
		mCharacterReBow = new TallenorRoleIdleAnimData ("face_headdown0", null , null);
		mCharacterLookUp = new TallenorRoleIdleAnimData ("face_headup", null , null);
		mCharacterReLookUp = new TallenorRoleIdleAnimData ("face_headup0", null , null);
		mCharacterClosedEyes = new TallenorRoleIdleAnimData ("face_closeeyes", null , null);
		mCharacterOpenEyes = new TallenorRoleIdleAnimData ("face_openeyes", null , null);
		mCharacterPain = new TallenorRoleIdleAnimData ("face_pain", new TallenorRoleIdleAnimAudioData("3.19" ,false) , null);
		mCharacterSmell = new TallenorRoleIdleAnimData ("face_perfume", new TallenorRoleIdleAnimAudioData("3.17" ,false) , null);

		mCharacterOpenEyeAfterSteam = new TallenorRoleIdleAnimData ("face_zhengmian0", new TallenorRoleIdleAnimAudioData("3.18" ,false) , null);
		mCharacterCloseEyeAfterSteam = new TallenorRoleIdleAnimData ("face_zhengmian", new TallenorRoleIdleAnimAudioData("3.18" ,false) , null);

		this.mCharacterDanceMusicAnimData = new TallenorRoleIdleAnimData("face_breathe" , null , null) ;

		// The entrance and cycle arrays both hold three clips with the same names, but as separate
		// instances, so editing one array's entries does not touch the other.
		this.mCharacterDanceEntanceAnimDatas = new TallenorRoleIdleAnimData[3] ;
		this.mCharacterDanceEntanceAnimDatas[0] = new TallenorRoleIdleAnimData("banniang_01" , null , null) ;
		this.mCharacterDanceEntanceAnimDatas[1] = new TallenorRoleIdleAnimData("banniang_02" , null , null) ;
		this.mCharacterDanceEntanceAnimDatas[2] = new TallenorRoleIdleAnimData("banniang_03" , null , null) ;
		
		
		// These three instances are reused in mCharacterDancePoseAnimDatas below, so the cycle
		// array and the dance pose list share the same objects.
		this.mCharacterDanceEntanceCycleAnimDatas = new TallenorRoleIdleAnimData[3] ;
		this.mCharacterDanceEntanceCycleAnimDatas[0] = new TallenorRoleIdleAnimData("banniang_01" , null , null) ;
		this.mCharacterDanceEntanceCycleAnimDatas[1] = new TallenorRoleIdleAnimData("banniang_02" , null , null) ;
		this.mCharacterDanceEntanceCycleAnimDatas[2] = new TallenorRoleIdleAnimData("banniang_03" , null , null) ;

		this.mCharacterGroomInvitationAnimDatas = new TallenorRoleIdleAnimData[2] ;
		this.mCharacterGroomInvitationAnimDatas[0] = new TallenorRoleIdleAnimData("inviting1" , null , null) ;
		this.mCharacterGroomInvitationAnimDatas[1] = new TallenorRoleIdleAnimData("inviting2" , null , null) ;


		this.mCharacterFaceSee = new TallenorRoleIdleAnimData("face_breathe" , null , null) ;

		this.mCharacterLeftORRight = new TallenorRoleIdleAnimData("face_breathe" , new TallenorRoleIdleAnimAudioData("3.15" ,false) , null) ;

		this.mCharacterRolePress = new TallenorRoleIdleAnimData("face_breathe" , new TallenorRoleIdleAnimAudioData("3.1" ,false) , null) ;

		// Eight dress poses, each with an audio object carrying an empty clip id rather than null,
		// so code reading the audio field gets an object but no clip.
		this.mCharacterDressPoseAnimDatas = new List<TallenorRoleIdleAnimData>() ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("feiwen" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("hi" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("no" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose1" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose2" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose3" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("shang" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;
		this.mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("xia" , new TallenorRoleIdleAnimAudioData(string.Empty ,false) , null)) ;

		this.mCharacterMakeupPoseAnimDatas = new List<TallenorRoleIdleAnimData> ();
		this.mCharacterMakeupPoseAnimDatas.Add (new TallenorRoleIdleAnimData ("face_look", new TallenorRoleIdleAnimAudioData ("3.10", false), null));
		this.mCharacterMakeupPoseAnimDatas.Add (new TallenorRoleIdleAnimData ("face_no", new TallenorRoleIdleAnimAudioData ("3.13", false), null));

		// Each spa pose carries its own sound id, so the clip and its sound change together
		// whenever a pose is chosen.
		this.mCharacterSpaPoseAnimDatas = new List<TallenorRoleIdleAnimData>() ;
		this.mCharacterSpaPoseAnimDatas.Add(new TallenorRoleIdleAnimData("face_nod" ,new TallenorRoleIdleAnimAudioData("3.14" ,false) , null)) ;
		this.mCharacterSpaPoseAnimDatas.Add(new TallenorRoleIdleAnimData("face_happylook" ,new TallenorRoleIdleAnimAudioData("3.15" ,false) , null)) ;
		this.mCharacterSpaPoseAnimDatas.Add(new TallenorRoleIdleAnimData("face_hi" ,new TallenorRoleIdleAnimAudioData("3.16" ,false) , null)) ;

		this.mCharacterSpaEyePoseAnimDatas = new List<TallenorRoleIdleAnimData>() ;
		this.mCharacterSpaEyePoseAnimDatas.Add(new TallenorRoleIdleAnimData("face_breathe" , null , null)) ;

		this.mCharacterPhotoPoseAnimDatas = new List<TallenorRoleIdleAnimData>() ;
		this.mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose1" , new TallenorRoleIdleAnimAudioData("3.7" ,false) , null)) ;
		this.mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose2" , new TallenorRoleIdleAnimAudioData("3.8" ,false) , null)) ;
		this.mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("pose3" , new TallenorRoleIdleAnimAudioData("3.9" ,false) , null)) ;

		// Adds the cycle-array instances, not new ones, so the dance pose player and the cycle
		// array refer to the same three objects.
		this.mCharacterDancePoseAnimDatas = new List<TallenorRoleIdleAnimData>() ;
		this.mCharacterDancePoseAnimDatas.Add(this.mCharacterDanceEntanceCycleAnimDatas[0]) ;
		this.mCharacterDancePoseAnimDatas.Add(this.mCharacterDanceEntanceCycleAnimDatas[1]) ;
		this.mCharacterDancePoseAnimDatas.Add(this.mCharacterDanceEntanceCycleAnimDatas[2]) ;

		this.mCharacterPlayerChoosePoseAnimDatas = new List<TallenorRoleIdleAnimData> () ;
		this.mCharacterPlayerChoosePoseAnimDatas.Add(new TallenorRoleIdleAnimData ("chooseanimation_01", null , null)) ;
		this.mCharacterPlayerChoosePoseAnimDatas.Add(new TallenorRoleIdleAnimData ("chooseanimation_02", null , null)) ;


		// Dress poses switch randomly around the full-body breathing clip; this object is also
		// handed to the dress asset manager in InitDressConfigurationInfos, so it must exist
		// before that method runs.
		this.mCharacterDressPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                        0.4f,this.mCharacterBasicIdleAnimData , this.mCharacterDressPoseAnimDatas);

		this.mCharacterMakeupPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData (TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                          0.4f, this.mCharacterFaceIdleAnimData, this.mCharacterMakeupPoseAnimDatas);
		
		this.mCharacterSpaEyeAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                     0.8f,this.mCharacterFaceIdleAnimData , this.mCharacterSpaEyePoseAnimDatas);

		// Uses the same face idle clip and the same makeup pose list instance as the makeup
		// player, only as a separate player object; edits to the makeup list show up in both.
		this.mCharacterRoleAnimPlayerData = new TallenorRoleIdleAnimPlayerData (TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                    0.4f, this.mCharacterFaceIdleAnimData, this.mCharacterMakeupPoseAnimDatas);

		this.mCharacterSpaAnimPlayerData = new TallenorRoleIdleAnimPlayerData (TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                   0.1f, this.mCharacterFaceIdleAnimData, this.mCharacterSpaPoseAnimDatas);
		
		this.mCharacterPhotoPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                        0.6f,this.mCharacterBasicIdleAnimData , this.mCharacterPhotoPoseAnimDatas);
		
		this.mCharacterDancePoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                        0.6f,this.mCharacterBasicIdleAnimData , this.mCharacterDancePoseAnimDatas);
		//舞曲动画播放器
		this.mCharacterDanceMusicAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
		                                                                         -1f,this.mCharacterDanceMusicAnimData , null);
		
		// The carpet pose list is not assigned anywhere in the code shown before this point, so
		// this player and the two that follow receive whatever that field holds, null if nothing
		// set it.
		this.mCharacterRedCarpetAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                        0.1f,this.mCharacterBasicIdleAnimData , this.mCharacterCarpetPoseAnimDatas);
		
		// Uses the one-by-one mode over the same carpet list as the random carpet player above, so
		// the two differ only in switch mode and float setting.
		this.mCharacterRedCarpetPoseOneByOneData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne,
		                                                                          1f,this.mCharacterBasicIdleAnimData , this.mCharacterCarpetPoseAnimDatas);
		this.mCharacterRedCarpetGetOffData = new TallenorRoleIdleAnimPlayerData (TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne,
		                                                                     1f, this.mCharacterBasicIdleAnimData, this.mCharacterGetOffAnimDatas);
		
		// A once mode with no pose list and -1 as the float setting, the same shape as the dance
		// music player.
		this.mCharacterCupIdelAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce,
		                                                                      -1f,this.mCharacterBasicIdleAnimData , null);
		
		this.mCharacterCupPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                      1f,this.mCharacterBasicIdleAnimData , this.mCharacterCarpetPoseAnimDatas);
		
		this.mCharacterCupLoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOne,
		                                                                      1f,this.mCharacterBasicIdleAnimData , this.mCharacterLoseAnimDatas);
		
		// The player-choose player pairs the random mode with -1 as the float setting, unlike the
		// other random players, which all take positive values.
		this.mCharacterPlayerChooseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		                                                                           -1f,this.mCharacterChoosePlayerBase , this.mCharacterPlayerChoosePoseAnimDatas);
	}
	
	
	
	/// <summary>
	/// Each music type maps to an array so a type can offer several tracks; BgMusicResourceName
	/// picks among them.
	/// </summary>
	private Dictionary<GameBgMusicType, GameBgMusicContentInfo[]> mBgMusicResNamess ;

	/// <summary>
	/// Returns null for unknown types, null arrays and empty arrays, so callers must null-check
	/// before reading the track name.
	/// </summary>
	public GameBgMusicContentInfo BgMusicResourceName(GameBgMusicType pMusicType) {
		if (!this.mBgMusicResNamess.ContainsKey(pMusicType)) {
			return null ;
		}
		GameBgMusicContentInfo[] tmpInfos = this.mBgMusicResNamess[pMusicType] ;
		if (tmpInfos == null || tmpInfos.Length <= 0) {
			return null ;
		}
		// A single-entry array skips the random draw; every entry added in InitBgMusicInfos has
		// one element, so this branch handles all of them.
		if (tmpInfos.Length == 1) {
			return tmpInfos[0] ;
		}
		// Range's upper bound is exclusive, so for an array of length 3 the index is 0, 1 or 2
		// with equal chance.
		return tmpInfos[UnityEngine.Random.Range(0 , tmpInfos.Length)] ;
	}

	/// <summary>
	/// Rebuilds the table from scratch; Init calls it first because nothing else in Init depends on
	/// it.
	/// </summary>
	private void InitBgMusicInfos() {
		this.mBgMusicResNamess = new Dictionary<GameBgMusicType, GameBgMusicContentInfo[]>();

		// Four menu-side types share the same track name in separate arrays, so changing one
		// type's track does not affect the others.
		this.mBgMusicResNamess.Add(GameBgMusicType.CoverAndMap , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music03" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.PhotoAndRole , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music03" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.DressupAndMakeup , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music03" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.Spa , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music03" , 1f)}) ;

		this.mBgMusicResNamess.Add(GameBgMusicType.Dance_Entrance , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music05" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.Dance_Select , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music06" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.Dance_Finished , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music07" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.Wedding_Ceremony , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music08" , 1f)}) ;
		this.mBgMusicResNamess.Add(GameBgMusicType.Dance_Music , new GameBgMusicContentInfo[] {new GameBgMusicContentInfo("music09" , 1f)}) ;
	}

	#endregion

	#region Construct Business Logics

	/// 全数据共享
	private static GameData mSharedInstance;

	/// <summary>
	/// Runtime flags and per-session state that other scenes set and read directly; none of these
	/// fields is written to PlayerPrefs by the code shown.
	/// </summary>
	public bool canShowRetausPopup;
	public Texture mMakeupTexture;
	public float mInterstitialsFinishedTime;
	public bool mFristTutorialShowed;
	public bool isEnterMakeup;
	public bool isEnterSpa;
	public bool isEnterChooseBride;
	public bool isEnterPhoto;
	public bool isEnterRole;
	public bool isEnterDressUp;
	public Dictionary<string, string> lastMakeupPainting;
	public Dictionary<string, bool> makeupMakeOptionResult;
	public Dictionary<string, bool> makeupDressOptionResult;

	/// <summary>
	/// Starts at 5 on every new instance and is not loaded from storage in the code shown.
	/// </summary>
	public int mCurParkRandomIndex = 5;
	/// <summary>
	/// These first-run flags default to true and are switched off in LoadRecrodVersion when
	/// PlayerPrefs holds 0 for the matching key.
	/// </summary>
	public bool isFristOpenGame = true;
	public bool isFristOpenInvitation = true;
	public bool isFristLockGroomScene = true;
	public bool isFristShowTimeEndOpenMiniStore = true;

	/// <summary>
	/// Static values shared by all code through the class, independent of the instance and of Init.
	/// </summary>
	public static int mDanceShowTime = 1770;
	public static int mDanceShowTimeEnd = 2220;

	/// <summary>
	/// Lazily creates the single instance on first access; it does not call Init, so the caller
	/// must call Init once before using any table.
	/// </summary>
	public static GameData SharedData {
		get {
			if (GameData.mSharedInstance == null) {
				GameData.mSharedInstance = new GameData();

				// An empty prefix makes the EncryptionPrefix getter fetch the platform UUID on its
				// first call, so every verification word is built from that UUID.
				GameData.mSharedInstance.mEncryptionPrefix = string.Empty;
			}
			return GameData.mSharedInstance;
		}
	}

	/// 主初始化
	public void Init() {
		// Order matters: music and character clips first, then dress categories, which the asset
		// registration, player presets and store product ids rely on; the store step builds the
		// scene-limit table and product list that LoadRecord fills from storage.
		this.InitBgMusicInfos();
		this.InitMainCharacerInfos();
		this.InitDressUICategoryInfos();
		// Reads category names from mDressCategoryStepInfos and the dress pose player from
		// InitMainCharacerInfos, so both earlier calls must stay before it.
		this.InitDressConfigurationInfos();
		// Seeds the scene-limit table and creates the product objects; LoadRecord iterates both,
		// so moving this after LoadRecord would throw or skip saved unlocks.
		this.InitStoreProductInfos();
		this.InitSpaInfos();
		// Keys every preset's dress map by names from mDressCategoryStepInfos, so
		// InitDressUICategoryInfos must run first.
		this.InitPlayerDataModels();
		this.InitGroomDatas();
		this.InitSceneNameInfos();

		/// 加载存档记录
		this.LoadRecord();

		// Runs after LoadRecord so it sees isFristOpenGame as loaded from storage rather than its
		// default of true.
		this.InitInvitationData();

		// Parses the role value strings into tables; nothing before this line in Init reads them.
		this.InitRoleData();

		//场景动画与音效
		this.InitSceneAnimData();
	}

	/// 记录使用过的手势提示
	///
	/// - pSceneId : 场景
	/// - pGestureType : 手势提示类型
	///
	public void GestureIconUsed(GameSceneId pSceneId, TallenorGestureType pGestureType) {
		// The key joins both enum names with an underscore, for example a scene A and gesture B
		// give "A_B"; the write is not flushed here, so it reaches disk only on a later
		// PlayerPrefs.Save.
		PlayerPrefs.SetInt(pSceneId + "_" + pGestureType, 1);
	}

	/// 检查是否已经使用过的手势
	///
	/// Return : bool : 是否已经使用过了
	///
	/// - pSceneId : 场景
	/// - pGestureType : 手势提示类型
	///
	public bool GestureIconIsUsed(GameSceneId pSceneId, TallenorGestureType pGestureType) {
		// Uses the same key format as GestureIconUsed; a missing key reads as 0, so unused
		// gestures report false.
		return PlayerPrefs.GetInt(pSceneId + "_" + pGestureType) != 0;
	}

	public bool isGodOpen {
		get {
			// Only the key's presence is tested; the stored number is never read, so any saved
			// value counts as true.
			if (PlayerPrefs.HasKey("isGodOpen")) {
				return true;
			}
			return false;
		}
		set {
			PlayerPrefs.SetInt("isGodOpen", 0);
		}
	}

	#endregion

	#region Dresses and Makeup
	/// UI分类配置
	private Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> mDressCategoryStepInfos ;

	/// <summary>
	/// Order of main categories for the dress flow; it holds one category, Dressup.
	/// </summary>
	private GameDressMainCategory[] mDressCategoryStepOrders ;


	/// <summary>
	/// Sets of category name strings queried by the DressUICategory... methods; an empty set makes
	/// its query return false for every name.
	/// </summary>
	private HashSet<string> mDressAllowCleanUICategories ;
	private HashSet<string> mDressAllowShowSuitUICategories ;
	private HashSet<string> mDressAllowMakuupCategories ;

	private HashSet<string> mDressOnceMakeUpCategories ;

	private HashSet<string> mDressMakeUpEaseMode ;

	/// <summary>
	/// Maps a category name to its makeup step type; GetMakeupType reads it with the indexer, so
	/// the name must be a key.
	/// </summary>
	private Dictionary<string , MakeupStepType> mDressMakeupTypes ;

	/// <summary>
	/// Filled by no code shown here; GetDressMakeUpPropName reads it with the indexer.
	/// </summary>
	private Dictionary<string , string> mDressMakeUpPropName ;

	/// <summary>
	/// Keys are literal strings that must match the category names in mDressCategoryStepInfos; the
	/// rest of the tables look names up through that dictionary instead.
	/// </summary>
	private Dictionary<string , MakeupLayerId> mMakeupLayerIdDic;

	private List<string> mDressSupportChangeColorCategories ;

	/// <summary>
	/// Default palette returned when a category has no entry of its own in
	/// mDressColorSliderPalettes.
	/// </summary>
	private string mDressColorSliderDefaultPalette ;
	private Dictionary<string , string> mDressColorSliderPalettes ;

	public List<string> makeupHideCategorys;
	public List<string> danceHideCategorys;


	private void InitDressUICategoryInfos() {
		// Builds the main-to-sub category name table first, then derives the other sets and maps
		// from its entries, so renaming a string value here renames it in every derived table
		// except mMakeupLayerIdDic, which uses literals.
		this.mDressCategoryStepInfos = new Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>>() ;
		///换装配饰部分
		Dictionary<GameDressSubCategory , string> tmpDressCategoryInfos = null ;
		
		tmpDressCategoryInfos = new Dictionary<GameDressSubCategory, string>() ;
		// The string value is the category name used as a key by the asset manager, the player
		// presets and the sets below.
		tmpDressCategoryInfos.Add(GameDressSubCategory.Dress , "dress") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Hair , "hair") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Shoes , "shoes") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Jewelry , "jewelry") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Gloves , "gloves") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Veil , "veil") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Bouquet , "bouquet") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Ring , "ring") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.Towel , "towel") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.BridemaidsDress , "bridemaidsdress") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.BridemaidsHair , "bridemaidshair") ;

		this.mDressCategoryStepInfos.Add(GameDressMainCategory.Dressup , tmpDressCategoryInfos) ;


		///化妆部分
		tmpDressCategoryInfos = new Dictionary<GameDressSubCategory , string>() ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.eyebrow , "eyebrow") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.eyeshadow , "eyeshadow") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.lipstick , "lipstick") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.lip_gloss , "lip_gloss") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.eyelash, "eyelash");
		tmpDressCategoryInfos.Add(GameDressSubCategory.eyeliner, "eyeliner");
		tmpDressCategoryInfos.Add(GameDressSubCategory.eyecolor, "eyecolor");
		tmpDressCategoryInfos.Add(GameDressSubCategory.cheek, "cheek");
		tmpDressCategoryInfos.Add(GameDressSubCategory.painting,"painting");
		this.mDressCategoryStepInfos.Add(GameDressMainCategory.Makeup , tmpDressCategoryInfos) ;


		///Spa
		tmpDressCategoryInfos = new Dictionary<GameDressSubCategory , string>() ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.cleanser , "cleanser") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.mask , "mask") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.pimple , "pimple") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.nosestrip , "nosestrip") ;

		tmpDressCategoryInfos.Add(GameDressSubCategory.steam , "steam") ;
		tmpDressCategoryInfos.Add(GameDressSubCategory.pouch, "pouch");
		tmpDressCategoryInfos.Add(GameDressSubCategory.concealer, "concealer");
		tmpDressCategoryInfos.Add(GameDressSubCategory.perfume, "perfume");
		this.mDressCategoryStepInfos.Add(GameDressMainCategory.Spa , tmpDressCategoryInfos) ;

		tmpDressCategoryInfos = new Dictionary<GameDressSubCategory, string> ();
		tmpDressCategoryInfos.Add (GameDressSubCategory.RoleFace, "roleface");
		tmpDressCategoryInfos.Add (GameDressSubCategory.RoleEye, "roleeye");
		tmpDressCategoryInfos.Add (GameDressSubCategory.RoleNose, "rolenose");
		tmpDressCategoryInfos.Add (GameDressSubCategory.RoleMouth, "rolemouth");
		tmpDressCategoryInfos.Add (GameDressSubCategory.RoleChain, "rolechain");
		this.mDressCategoryStepInfos.Add (GameDressMainCategory.Role, tmpDressCategoryInfos);

		tmpDressCategoryInfos = new Dictionary<GameDressSubCategory, string> ();
		tmpDressCategoryInfos.Add (GameDressSubCategory.Skin, "skin");
		this.mDressCategoryStepInfos.Add (GameDressMainCategory.Skins, tmpDressCategoryInfos);


		
		// Each step-order array holds a single main category; callers stepping through them see
		// one step.
		this.mDressCategoryStepOrders = new GameDressMainCategory[] {GameDressMainCategory.Dressup} ;

		this.mRoleCategoryStepOrders = new GameDressMainCategory[] {GameDressMainCategory.Role} ;

		// Left empty, so DressUICategoryAllowCleaned returns false for every name until other code
		// adds to it.
		mDressAllowCleanUICategories = new HashSet<string>() ;

		mDressAllowShowSuitUICategories = new HashSet<string>() ;
		
		mDressAllowMakuupCategories = new HashSet<string>() ;
		// Five makeup categories plus the spa cleanser are allowed makeup; the lookups index the
		// table built above and throw KeyNotFoundException if a sub category is removed from it.
		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss]) ;
		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.cheek]) ;
		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow]) ;
		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick]) ;
		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeliner]) ;

		this.mDressAllowMakuupCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser]) ;
		
		// Only five makeup categories get a step type; GetMakeupType with any other non-empty name
		// throws.
		mDressMakeupTypes = new Dictionary<string, MakeupStepType>() ;
		
		this.mDressMakeupTypes.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss] , MakeupStepType.LipGloss) ;
		this.mDressMakeupTypes.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.cheek] , MakeupStepType.Rouge) ;
		this.mDressMakeupTypes.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow] , MakeupStepType.EyeShadow) ;
		this.mDressMakeupTypes.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick] , MakeupStepType.LipStick) ;
		this.mDressMakeupTypes.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeliner] , MakeupStepType.EyeLine) ;
		
		mDressOnceMakeUpCategories = new HashSet<string>() ;
		
		mDressMakeUpEaseMode = new HashSet<string>() ;
		// Concealer, a spa category, is the one name placed in the ease-mode set.
		this.mDressMakeUpEaseMode.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer]) ;
		mDressMakeUpPropName = new Dictionary<string, string>() ;
		
		
		// Five dressup categories support colour change; the check in GetDressSupportChangeColor
		// uses List.Contains, a linear scan over these five.
		this.mDressSupportChangeColorCategories = new List<string>() ;
		this.mDressSupportChangeColorCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress]) ;
		this.mDressSupportChangeColorCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair]) ;
		this.mDressSupportChangeColorCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes]) ;
		this.mDressSupportChangeColorCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Veil]) ;
		this.mDressSupportChangeColorCategories.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Gloves]) ;
		
		// Palette name used for every category, since mDressColorSliderPalettes is created empty
		// just below.
		this.mDressColorSliderDefaultPalette = "party_dressup_ui_biansetiao1" ;
		this.mDressColorSliderPalettes = new Dictionary<string, string>() ;

		this.makeupHideCategorys = new List<string>() ;


		this.danceHideCategorys = new List<string>() ;
		// Bouquet is the one category hidden during the dance; the makeup hide list is left empty.
		this.danceHideCategorys.Add(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Bouquet]) ;

		// Lipstick and lip gloss map to the same layer id, so both paint onto one layer.
		mMakeupLayerIdDic = new Dictionary<string, MakeupLayerId>();
		mMakeupLayerIdDic.Add ("lipstick", MakeupLayerId.LayerId_LipGloss);
		mMakeupLayerIdDic.Add ("lip_gloss", MakeupLayerId.LayerId_LipGloss);
		mMakeupLayerIdDic.Add ("cheek", MakeupLayerId.LayerId_Rouge);
		mMakeupLayerIdDic.Add ("eyeshadow", MakeupLayerId.LayerId_EyeShadow);
		mMakeupLayerIdDic.Add ("eyeliner", MakeupLayerId.LayerId_EyeLine);
	}

	/// <summary>
	/// Returns the dictionary itself; callers that add or remove entries change it for everyone.
	/// </summary>
	public Dictionary<string , MakeupLayerId> MakeupLayerIdDictionary {
		get {
			return this.mMakeupLayerIdDic;
		}
	}


	/// <summary>
	/// Unknown main categories return null, so callers must null-check; a found entry is the live
	/// inner dictionary.
	/// </summary>
	public Dictionary<GameDressSubCategory, string> DressUISubCategoryInfos(GameDressMainCategory pMainCategory) {
		if (!this.mDressCategoryStepInfos.ContainsKey(pMainCategory)) {
			return null ;
		}
		return this.mDressCategoryStepInfos[pMainCategory] ;
	}



	/// <summary>
	/// Hands out the array itself, so a caller writing into it changes the order seen by every
	/// later caller.
	/// </summary>
	public GameDressMainCategory[] DressCategoryStepOrders {
		get {
			return this.mDressCategoryStepOrders ;
		}
	}


	/// <summary>
	/// Empty or null names return false before the set is touched, so callers need no null check of
	/// their own.
	/// </summary>
	public bool DressUICategoryAllowCleaned(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressAllowCleanUICategories.Contains(pUICategoryName) ;
	}

	public bool DressAllowShowSuitUICategories(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressAllowShowSuitUICategories.Contains(pUICategoryName) ;
	}

	public bool DressUICategoryAllowMakeup(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressAllowMakuupCategories.Contains(pUICategoryName) ;
	}

	public bool DressUICategoryAllowOnceMakeup(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressOnceMakeUpCategories.Contains(pUICategoryName) ;
	}

	public bool DressUICategoryMakeupEaseMode(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressMakeUpEaseMode.Contains(pUICategoryName) ;
	}

	/// <summary>
	/// A null or empty name gives MakeupStepType.None; a non-empty name that is not one of the five
	/// keys throws KeyNotFoundException.
	/// </summary>
	public MakeupStepType GetMakeupType(string pCategory) {
		if (string.IsNullOrEmpty(pCategory)) {
			return MakeupStepType.None ;
		}
		return this.mDressMakeupTypes[pCategory] ;
	}

	/// <summary>
	/// Empty names give string.Empty; any other name must be a key, since the indexer throws
	/// otherwise.
	/// </summary>
	public string GetDressMakeUpPropName(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return string.Empty ;
		}

		return this.mDressMakeUpPropName[pUICategoryName] ;
	}


	/// <summary>
	/// Returns false for null or empty names, otherwise whether the name is one of the
	/// colour-change categories.
	/// </summary>
	public bool GetDressSupportChangeColor(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return false ;
		}
		return this.mDressSupportChangeColorCategories.Contains(pUICategoryName) ;
	}

	/// <summary>
	/// Both an empty name and an unknown name fall back to the default palette, so this method
	/// never returns null as long as the default is set.
	/// </summary>
	public string GetDressColorSliderPalette(string pUICategoryName) {
		if (string.IsNullOrEmpty(pUICategoryName)) {
			return this.mDressColorSliderDefaultPalette ;
		}
		if (!this.mDressColorSliderPalettes.ContainsKey(pUICategoryName)) {
			return this.mDressColorSliderDefaultPalette ;
		}
		return this.mDressColorSliderPalettes[pUICategoryName] ;
	}

	/// <summary>
	/// Scans each main category's inner table and returns the first match; since no sub category
	/// appears under two main categories here, the scan order does not change the result. Unknown
	/// values give string.Empty.
	/// </summary>
	public string GetCategoryName(GameDressSubCategory pSubCategory) {
		foreach (KeyValuePair<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> itemData in this.mDressCategoryStepInfos) {
			if (itemData.Value.ContainsKey(pSubCategory)) {
				return itemData.Value[pSubCategory] ;
			}
		}
		return string.Empty ;
	}



	//Role==========


	private GameDressMainCategory[] mRoleCategoryStepOrders ;

	/// <summary>
	/// Single-entry order for the role flow; the array is assigned in InitDressUICategoryInfos.
	/// </summary>
	public GameDressMainCategory[] RoleCategoryStepOrders {
		get {
			return this.mRoleCategoryStepOrders ;
		}
	}

	/// 换装 & 化妆的资源配置部分
	private void InitDressConfigurationInfos() {
		// Registers each category's UI button sprites and model names with the shared dress asset
		// manager, then the model-pack settings, the light-effect categories and the dress pose
		// player.
		TallenorDressAssetManager tmpDressAssetManager = TallenorDressAssetManager.SharedManager ;
		

		///需要设定下资源，UI分类对应的资源配置。表现为，使用哪些ModelPack，是否需要使用光效，进行倒影相关的处理.还有配件是挂在骨骼的什么地方
		#region 配饰
		///配饰类
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Bouquet] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_bouquet" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_bouquet_xz"),
		                                                                        new string[]{"bouquet"})) ;


		// Each registration passes the category name, four sprite names for the button and the
		// list of model category names that the button controls.
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_dress" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_dress_xz") ,
		                                                                        new string[]{"dress"})) ;


		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_hair" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_hair_xz") , 
		                                                                        new string[]{"hair"})) ;

		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Jewelry] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_jewelry" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_jewelry_xz"),
		                                                                        new string[]{"jewelry"})) ;


		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_shoes" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_shoes_xz") ,
		                                                                        new string[]{"shoes"})) ;
		#endregion
		#region WhiteBack Props
		// The veil button controls two model categories, gloves and veil, so one UI entry covers
		// both.
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Veil] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_dressup_VeilGloves" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_dressup_VeilGloves_xz") ,
		                                                                        new string[]{"gloves","veil"})) ;

		// These entries use literal names and empty sprite strings instead of table lookups, so
		// they register model groups that have no button art.
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData("bridemainds" ,
		                                                                        new TallenorUIFrameSpriteButtonData(string.Empty , string.Empty , string.Empty , string.Empty) ,
		                                                                        new string[]{"bridemaidsdress","bridemaidshair"})) ;

		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData("towel" ,
		                                                                        new TallenorUIFrameSpriteButtonData(string.Empty , string.Empty , string.Empty , string.Empty) ,
		                                                                        new string[]{"towel"})) ;
		
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData("ring" ,
		                                                                        new TallenorUIFrameSpriteButtonData(string.Empty , string.Empty , string.Empty , string.Empty) ,
		                                                                        new string[]{"ring"})) ;
		#endregion

		#region 化妆部分
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_eyelash" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_eyelash_xz") ,
		                                                                        new string[]{"eyelash"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrow] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_eyebrow" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_eyebrow_xz") ,
		                                                                        new string[]{"eyebrow"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lipstick] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_lipstick" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_lipstick_xz") ,
		                                                                        new string[]{"lipstick"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.lip_gloss] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_lip_gloss" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_lip_gloss_xz") ,
		                                                                        new string[]{"lip_gloss"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.cheek] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_cheek" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_cheek_xz") ,
		                                                                        new string[]{"cheek"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeshadow] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_eyeshadow" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_eyeshadow_xz") ,
		                                                                        new string[]{"eyeshadow"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyeliner] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_eyeliner" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_eyeliner_xz") ,
		                                                                        new string[]{"eyeliner"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyecolor] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_eyecolor" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_eyecolor_xz") ,
		                                                                        new string[]{"eyecolor"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.painting] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_makeup_painting" , "bride_dressup_but" , "bride_dressup_but_xz" , "bride_makeup_painting_xz") ,
		                                                                        new string[]{"painting"})) ;


		#endregion

		#region Spa
		
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.cleanser] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_cleanser" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_cleanser") ,
		                                                                        new string[]{"cleanser"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.mask] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_mask" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_mask") ,
		                                                                        new string[]{"mask"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.pimple] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_pimple" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_pimple") ,
		                                                                        new string[]{"pimple"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.nosestrip] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_bitie" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_bitie") ,
		                                                                        new string[]{"nosestrip"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.steam] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_steam" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_steam") ,
		                                                                        new string[]{"steam"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.pouch] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_pouch" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_pouch") ,
		                                                                        new string[]{"pouch"})) ;

		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.concealer] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_concealer" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_concealer") ,
		                                                                        new string[]{"concealer"})) ;
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos[GameDressMainCategory.Spa][GameDressSubCategory.perfume] ,
		                                                                        new TallenorUIFrameSpriteButtonData("bride_spa_perfume" , 
		                                                                                                        "bride_spa_zhantai" , 
		                                                                                                        "bride_spa_zhantai_xz" , 
		                                                                                                        "bride_spa_perfume") ,
		                                                                        new string[]{"perfume"})) ;
		#endregion

		#region Role

		// Role entries read names from the Role main category, which InitDressUICategoryInfos must
		// have added.
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos [GameDressMainCategory.Role] [GameDressSubCategory.RoleFace],
			                                                                      new TallenorUIFrameSpriteButtonData ("bride_home_face", "bride_home_but", "bride_home_but_xz", "bride_home_face_xz"),
			                                                                      new string[]{"roleface" }));
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos [GameDressMainCategory.Role] [GameDressSubCategory.RoleEye],
			                                                                      new TallenorUIFrameSpriteButtonData ("bride_home_eye", "bride_home_but", "bride_home_but_xz", "bride_home_eye_xz"),
			                                                                      new string[]{"roleeye" }));
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos [GameDressMainCategory.Role] [GameDressSubCategory.RoleNose],
			                                                                      new TallenorUIFrameSpriteButtonData ("bride_home_nose", "bride_home_but", "bride_home_but_xz", "bride_home_nose_xz"),
			                                                                      new string[]{"rolenose" }));
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos [GameDressMainCategory.Role] [GameDressSubCategory.RoleMouth],
			                                                                      new TallenorUIFrameSpriteButtonData ("bride_home_mouth-", "bride_home_but", "bride_home_but_xz", "bride_home_mouth-_xz"),
			                                                                      new string[]{"rolemouth" }));
		tmpDressAssetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(this.mDressCategoryStepInfos [GameDressMainCategory.Role] [GameDressSubCategory.RoleChain],
			                                                                      new TallenorUIFrameSpriteButtonData ("bride_home_chain", "bride_home_but", "bride_home_but_xz", "bride_home_chain_xz"),
			                                                                      new string[]{"rolechain" }));
		#endregion

		///设定各个模型包的加载配置信息
		Dictionary<string , TallenorDressModelPackConfigurationData> tmpModelPacks = new Dictionary<string, TallenorDressModelPackConfigurationData>() ;
		
		// One settings object per model pack, each built with true; the names must match the pack
		// names used in lockDressModelPacks for the store contents to line up.
		tmpModelPacks.Add("model_bouquet_002" , new TallenorDressModelPackConfigurationData(true) ) ;
		tmpModelPacks.Add("model_dress_002" , new TallenorDressModelPackConfigurationData(true) ) ;
		tmpModelPacks.Add("model_hair_002" , new TallenorDressModelPackConfigurationData(true) ) ;
		tmpModelPacks.Add("model_jewelry_002" , new TallenorDressModelPackConfigurationData(true) ) ;
		tmpModelPacks.Add("model_shoes_002" , new TallenorDressModelPackConfigurationData(true) ) ;
		tmpModelPacks.Add("model_veil_002" , new TallenorDressModelPackConfigurationData(true)) ;
		tmpModelPacks.Add("model_gloves_002" , new TallenorDressModelPackConfigurationData(true)) ;
		tmpModelPacks.Add("model_ring_002" , new TallenorDressModelPackConfigurationData(true)) ;

		tmpModelPacks.Add("model_role_002" , new TallenorDressModelPackConfigurationData(true)) ;
		
		
		tmpModelPacks.Add("model_basic_002" , new TallenorDressModelPackConfigurationData(true)) ;
		
		tmpModelPacks.Add("model_makeup_002" , new TallenorDressModelPackConfigurationData(true)) ;


		// The asset manager receives the dictionary after every pack has been added; packs added
		// to tmpModelPacks after this call would not be passed in by this method.
		tmpDressAssetManager.InitConfigurationDatas(tmpModelPacks) ;
		
		// The light-effect settings are passed twice, as a name-to-flag map with every flag false
		// and as a set of the same seven names; both must list the same categories.
		Dictionary<string , bool> tmpiLightEffectCategorys = new Dictionary<string, bool>() ;
		tmpiLightEffectCategorys.Add("bouquet" , false) ;
		tmpiLightEffectCategorys.Add("dress" , false) ;
		tmpiLightEffectCategorys.Add("hair" , false) ;
		tmpiLightEffectCategorys.Add("jewelry" , false) ;
		tmpiLightEffectCategorys.Add("shoes" , false) ;
		tmpiLightEffectCategorys.Add("veil" , false) ;
		tmpiLightEffectCategorys.Add("gloves" , false) ;
		
		HashSet<string> tmpiLightEffectCategoriesStr = new HashSet<string>() ;
		tmpiLightEffectCategoriesStr.Add("bouquet") ;
		tmpiLightEffectCategoriesStr.Add("dress") ;
		tmpiLightEffectCategoriesStr.Add("hair") ;
		tmpiLightEffectCategoriesStr.Add("jewelry") ;
		tmpiLightEffectCategoriesStr.Add("shoes") ;
		tmpiLightEffectCategoriesStr.Add("veil") ;
		tmpiLightEffectCategoriesStr.Add("gloves") ;


		tmpDressAssetManager.InitLightEffectCategoryConfigurationDatas(tmpiLightEffectCategorys , tmpiLightEffectCategoriesStr) ;



		// Uses the dress pose player built in InitMainCharacerInfos; if that method had not run,
		// null would be passed.
		tmpDressAssetManager.InitRoleAnimationConfigurationDatas(this.mCharacterDressPoseAnimPlayerData);
	}

	/// <summary>
	/// Always returns a new list, so callers may edit it freely; a main category missing from the
	/// table throws in the indexer before the null check is reached.
	/// </summary>
	public List<string> DressStepCategoryNames(GameDressMainCategory pGameDressMainCategory) {
		List<string> tmpLists = new List<string>() ;
		if (this.mDressCategoryStepInfos[pGameDressMainCategory] != null) {
			tmpLists.AddRange(this.mDressCategoryStepInfos[pGameDressMainCategory].Values) ;
		}
		return tmpLists ;
	}

	#endregion
	#region Groom
	//初始化重要信息

	/// <summary>
	/// 新郎信息重点在于：
	/// 使用的模型信息
	/// 使用的材质信息
	/// 需要切换的服装信息
	/// 需要显示的秀brifemain模型
	/// </summary>
	private Dictionary<GroomDreesType, GroomData> groomDatas;
	/// <summary>
	/// Holds the selected groom type; it starts at the enum's default value and is not saved.
	/// </summary>
	private GroomDreesType currentGroomDrees;
	/// <summary>
	/// The tag, prefab and colour arrays are parallel: index i of each describes the same groom,
	/// and InitGroomDatas reads the first four of each.
	/// </summary>
	public string[] GroomTagNames = {"groom0", "groom1","groom2", "groom3"};
	public string[] GroomPerfabNames = {"groom/groom_001", "groom/groom_002","groom/groom_003", "groom/groom_004"};
	/// <summary>
	/// Colours are given as 0 to 255 channel values, which Unity's Color normally takes in 0 to 1;
	/// InitGroomDatas converts them through ChangeColorToColor.
	/// </summary>
	public Color[] GroomRandomColors = {new Color(162, 108, 66), new Color(255, 221, 207),
		new Color(245, 199, 205), new Color(251, 213, 207)};
	private Color mGroomSkinColor = Color.clear;
	/// <summary>
	/// Builds one GroomData per index 0 to 3 and files it under the matching enum value;
	/// Dictionary.Add throws ArgumentException if this runs twice on the same object, since the
	/// keys already exist.
	/// </summary>
	private void InitGroomDatas(){
		if (this.groomDatas == null) {
			this.groomDatas = new Dictionary<GroomDreesType, GroomData>();
		}
		// The loop bound of 4 must match the length of the three arrays above and the cases of the
		// switch.
		for(int i = 0; i < 4; i++){
			GroomData data = new GroomData();
			data.groomPerfab = GroomPerfabNames[i];
			data.groomObjectTag = GroomTagNames[i];
			// For example (162, 108, 66) becomes about (0.635, 0.424, 0.259) after each channel is
			// divided by 255.
			data.groomSkinColor = ChangeColorToColor(GroomRandomColors[i]);
			// Maps the loop index to an enum value by hand; an index with no case would build the
			// data but never store it.
			switch(i){
			case 0:
				this.groomDatas.Add(GroomDreesType.Groom0, data);
				break;
			case 1:
				this.groomDatas.Add(GroomDreesType.Groom1, data);
				break;
			case 2:
				this.groomDatas.Add(GroomDreesType.Groom2, data);
				break;
			case 3:
				this.groomDatas.Add(GroomDreesType.Groom3, data);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the live dictionary, not a copy.
	/// </summary>
	public Dictionary<GroomDreesType, GroomData> GetGroomDatas(){
		return this.groomDatas;
	}

	public GroomDreesType CurrentGroomDress{
		get{
			return this.currentGroomDrees;
		}
		set{
			this.currentGroomDrees = value;
		}
	}
	#endregion
	#region special invitation inform


	/// <summary>
	/// These flags can be set from anywhere but only read inside this class, which uses them to
	/// build popup messages and reset them.
	/// </summary>
	public bool FirstFromCover{ private get; set;}
	public bool FirstFromDance{ private get; set;}
	public bool WinFromDance{ private get; set;}
	public bool LoseFromDance{ private get; set;}
	public bool DanceDayInvitation{ private get; set;}
	public bool FromDressup{ private get; set;}
	public bool FromMakeup{ private get; set;}
	public bool FromSpa{ private get; set;}
	public bool FromHome{ private get; set;}
	public bool IdleTimeout{ private get; set;}

	/// <summary>
	/// Rebuilt from scratch on every CheckMessages call, so it never holds messages from an earlier
	/// call.
	/// </summary>
	private List<GameNewsMessage> mNewsMessages;

	/// <summary>
	/// Kept in memory only; it starts empty on every new instance.
	/// </summary>
	public string PreviousInvitationMessage = string.Empty;
	
	/// <summary>
	/// Must run after LoadRecord, which may have switched isFristOpenGame off; on a first run this
	/// clears FirstFromDance.
	/// </summary>
	public void InitInvitationData(){
		if (isFristOpenGame) {
			FirstFromDance = false;
		}
	}

	/// reset when invite success
	public void ResetInvitationData(){
		// A dance-day invitation with no dance result marks the daily-present message as shown;
		// this is decided from the flags before they are all cleared below, so the order of these
		// blocks matters.
		if (DanceDayInvitation && !WinFromDance && !LoseFromDance) {
			SharedData.nextDailyPresentMessageIsShowed = true;
		}

		// FirstFromDance marks it shown as well; both writes go through the property setter, which
		// saves and flushes PlayerPrefs.
		if (FirstFromDance) {
			SharedData.nextDailyPresentMessageIsShowed = true;
		}

		// FirstFromCover is the one flag also written to PlayerPrefs; the rest are cleared in
		// memory only.
		FirstFromCover = false;
		PlayerPrefs.SetInt("FirstFromCover", 0);
		FirstFromDance = false;
		WinFromDance = false;
		LoseFromDance = false;
		FromDressup = false;
		FromMakeup = false;
		FromSpa = false;
		FromHome = false;
		IdleTimeout = false;
		DanceDayInvitation = false;
	}
	
	
	/// <summary>
	/// Adds one message per set flag, each with a fixed priority; several flags can be set at once,
	/// so the list can hold several messages.
	/// </summary>
	private void CheckMessages(){
		mNewsMessages = new List<GameNewsMessage>();
		if(FirstFromCover == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FirstFromCover;
			message.msgPriority = PopupMessagePriority.Priority_5;
			mNewsMessages.Add(message);
		}
		if(FirstFromDance == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FirstFromDance;
			message.msgPriority = PopupMessagePriority.Priority_4;
			mNewsMessages.Add(message);
		}
		if(WinFromDance == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_WinFromDance;
			message.msgPriority = PopupMessagePriority.Priority_3;
			mNewsMessages.Add(message);
		}
		if(LoseFromDance == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_LoseFromDance;
			message.msgPriority = PopupMessagePriority.Priority_3;
			mNewsMessages.Add(message);
		}
		if(DanceDayInvitation == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_Invitation;
			message.msgPriority = PopupMessagePriority.Priority_2;
			mNewsMessages.Add(message);
		}
		if(FromDressup == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FromDressup;
			message.msgPriority = PopupMessagePriority.Priority_1;
			mNewsMessages.Add(message);
		}
		if(FromMakeup == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FromMakeup;
			message.msgPriority = PopupMessagePriority.Priority_1;
			mNewsMessages.Add(message);
		}
		if(FromSpa == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FromSpa;
			message.msgPriority = PopupMessagePriority.Priority_1;
			mNewsMessages.Add(message);
		}
		if(FromHome == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_FromHome;
			message.msgPriority = PopupMessagePriority.Priority_1;
			mNewsMessages.Add(message);
		}
		if(IdleTimeout == true){
			GameNewsMessage message = new GameNewsMessage();
			message.msgType = PopupMessageTypes.msg_IdleTimeout;
			message.msgPriority = PopupMessagePriority.Priority_1;
			mNewsMessages.Add(message);
		}
	}
	
	/// <summary>
	/// A float field that starts at 10; it is not read anywhere in the code shown.
	/// </summary>
	public float IdleTimeoutTime = 10;
	
	/// <summary>
	/// Returns msg_Empty when no flag is set; otherwise it may first raise DanceDayInvitation,
	/// rebuilds the message list and reports the type with the highest priority.
	/// </summary>
	public PopupMessageTypes GetNextMessageType(){
		if(HasNewMessage()){
			// The invitation flag is raised only when the daily message has not been shown, the
			// player did not come from a first dance and the groom scene is still locked.
			if(!SharedData.nextDailyPresentMessageIsShowed
			   && !FirstFromDance
			   && !IsSceneReleasedAllowEnter(GameSceneId.GroomDress))
				DanceDayInvitation = true;
			CheckMessages();
		}else{
			return PopupMessageTypes.msg_Empty;
		}
		// OrderByDescending keeps equal items in their original order, so among messages of equal
		// priority the one added first in CheckMessages wins, for example FromDressup beats
		// FromMakeup.
		var tmpSortedMessages = mNewsMessages.OrderByDescending(s => s.msgPriority).ToList();
		return tmpSortedMessages[0].msgType;
	}
	
	
	/// <summary>
	/// Checks the same ten flags that CheckMessages turns into messages, so when this returns true
	/// the list built there has at least one entry and index 0 is valid.
	/// </summary>
	public bool HasNewMessage(){
		if(FirstFromCover == true ||
		   WinFromDance == true || 
		   LoseFromDance == true || 
		   FromDressup == true ||
		   FromMakeup == true ||
		   FromSpa == true ||
		   IdleTimeout == true ||
		   DanceDayInvitation == true ||
		   FirstFromDance == true ||
		   FromHome == true){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Called after a dance ends; pResult true means a win.
	/// </summary>
	public void DanceSceneResult(bool pResult = false){
		// Once the groom scene is unlocked, the first-dance flag is dropped so it no longer
		// produces its message.
		if (IsSceneReleasedAllowEnter(GameSceneId.GroomDress) && FirstFromDance){
			FirstFromDance = false;
		}
		// Win or lose flags are set only after the first invitation has been opened; before that a
		// result raises no message.
		if(!isFristOpenInvitation){
			if(pResult)
				WinFromDance = true;
			else
				LoseFromDance = true;
		}
	}

	#endregion
	#region 玩家数据
	public bool IsSelectedBride { get; set; }

	/// <summary>
	/// Filled with four presets by InitPlayerDataModels; the keys are the four face types.
	/// </summary>
	private Dictionary<GamePlayerTypes, GamePlayerDataModel> mPlayerModels;

	/// <summary>
	/// Scans the entries for a matching key and falls back to the Face1 preset, so an unknown type
	/// still returns a model; if Face1 were missing the fallback indexer would throw.
	/// </summary>
	public GamePlayerDataModel CurrentPlayerDatas(GamePlayerTypes pGameSelectFaceType) {
		foreach (var itemData in mPlayerModels) {
			if (itemData.Key == pGameSelectFaceType) {
				return itemData.Value ;
			}
		}
		return mPlayerModels[GamePlayerTypes.Face1];
	}

	/// <summary>
	/// Face2 is the selection on every new instance; it is not loaded from storage here.
	/// </summary>
	private GamePlayerTypes mCurrentPlayerType = GamePlayerTypes.Face2 ;

	/// <summary>
	/// Stored as given; the getter below converts it each time it is read.
	/// </summary>
	private Color mCurrentPlayerSkinColor = Color.clear;

	public GamePlayerTypes CurrentPlayerType {
		get {
			return mCurrentPlayerType ;
		}
		set {
			mCurrentPlayerType = value ;
		}
	}

	public Dictionary<GamePlayerTypes, GamePlayerDataModel> PlayerModels
	{
		get { return mPlayerModels; }
	}

	/// <summary>
	/// Builds four presets with face values, a skin colour and a default outfit; the dress maps are
	/// keyed by category names from mDressCategoryStepInfos, so InitDressUICategoryInfos must
	/// already have run.
	/// </summary>
	private void InitPlayerDataModels(){
		if (mPlayerModels == null)
		{
			mPlayerModels = new Dictionary<GamePlayerTypes, GamePlayerDataModel>();
		}
		// The same local variable is reused for each preset, but a new object is created before
		// each one, so the four stored models are separate.
		var model = new GamePlayerDataModel();
		model.playerName = "Grace";
		model.skinColor = new Color(162, 108, 66);
		model.lianda = -0;
		// Values are written as a number times 4, for example 21 * 4 gives 84; zeros leave that
		// face value at 0.
		model.lianxiao = 21 * 4f;
		model.yanshang = 15.95f * 4f;
		model.yanxia = 0;
		model.yankuan = 0;
		model.yanzhai = 2.6f * 4f;
		model.bizikuan = 23.05f * 4f;
		model.bizizhai = 0;
		model.bizigao = 8.725f * 4f;
		model.bizidi = 0;
		model.bizishang = -0;
		model.bizixia = 4.6250f * 4f;
		model.zuibahou = 22.9f * 4f;
		model.zuibabao = 0;
		model.zuibakuan = 22.85f * 4f;
		model.zuibazhai = 0;
		model.xiabachang = 0;
		model.xiabaduan = 12.15f * 4f;
		// Each preset starts with six outfit entries: hair, dress and shoes from Dressup, and
		// eyebrow, eyecolor and eyelash from Makeup.
		model.designDresses = new Dictionary<string, string>();
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "hair_014");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress], "dress_016");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes], "Shoes_007");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrow], "eyebrow_003");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyecolor], "eyecolor_015");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], "eyelash_001");
		// Add throws ArgumentException if this method runs a second time, since the dictionary is
		// reused and already holds the key.
		mPlayerModels.Add(GamePlayerTypes.Face1, model);
		
		model = new GamePlayerDataModel();
		model.playerName = "Julia";
		model.skinColor = new Color(255, 221, 207);
		model.lianda = 0;
		model.lianxiao = 14.2f * 4;
		model.yanshang = 9.55f * 4;
		model.yanxia = 0;
		model.yankuan = 0;
		model.yanzhai = 14.05f * 4;
		model.bizikuan = 0;
		model.bizizhai = 17.35f * 4;
		model.bizigao = 0;
		model.bizidi = 12.8f * 4;
		model.bizishang = 0;
		model.bizixia = 4.6250f * 4;
		model.zuibahou = 1.15f * 4;
		model.zuibabao = 0;
		model.zuibakuan = 0;
		model.zuibazhai = 8.0625f * 4;
		model.xiabachang = 0;
		model.xiabaduan = 6.6750f * 4;
		model.designDresses = new Dictionary<string, string>();
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "hair_002");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress], "dress_001");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes], "Shoes_007");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrow], "eyebrow_001");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyecolor], "eyecolor_007");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], "eyelash_001");
		mPlayerModels.Add(GamePlayerTypes.Face2, model);

		model = new GamePlayerDataModel();
		model.playerName = "Zoe";
		model.skinColor = new Color(245, 199, 205);
		model.lianda = 0;
		model.lianxiao = 7.975f * 4;
		model.yanshang = 0;
		model.yanxia = 15.225f * 4;
		model.yankuan = 10.575f * 4;
		model.yanzhai = 0;
		model.bizikuan = 10.575f * 4;
		model.bizizhai = 0;
		model.bizigao = 20.05f * 4;
		model.bizidi = 0;
		model.bizishang = 0;
		model.bizixia = 4.2f * 4;
		model.zuibahou = 2.55f * 4;
		model.zuibabao = 0;
		model.zuibakuan = 17.475f * 4;
		model.zuibazhai = 0;
		model.xiabachang = 8.775f * 4;
		model.xiabaduan = 0;
		model.designDresses = new Dictionary<string, string>();
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "hair_001");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress], "dress_011");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes], "Shoes_007");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrow], "eyebrow_015");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyecolor], "eyecolor_013");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], "eyelash_001");
		mPlayerModels.Add(GamePlayerTypes.Face3, model);

		model = new GamePlayerDataModel();
		model.playerName = "Cindy";
		model.skinColor = new Color(251, 213, 207);
		model.lianda = 0;
		model.lianxiao = 0;
		model.yanshang = 0;
		model.yanxia = 10.425f * 4;
		model.yankuan = 0;
		model.yanzhai = 0;
		model.bizikuan = 2.025f * 4;
		model.bizizhai = 0;
		model.bizigao = 2.525f * 4;
		model.bizidi = 0;
		model.bizishang = 0;
		model.bizixia = 0;
		model.zuibahou = 12.1f * 4;
		model.zuibabao = 0;
		model.zuibakuan = 0;
		model.zuibazhai = 6.3f * 4;
		model.xiabachang = 2.375f * 4;
		model.xiabaduan = 0;
		model.designDresses = new Dictionary<string, string>();
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "hair_006");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress], "dress_017");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes], "Shoes_007");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyebrow], "eyebrow_011");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyecolor], "eyecolor_012");
		model.designDresses.Add(mDressCategoryStepInfos[GameDressMainCategory.Makeup][GameDressSubCategory.eyelash], "eyelash_001");
		mPlayerModels.Add(GamePlayerTypes.Face4, model);
	}

	/// <summary>
	/// The getter converts on every read, so values stored in 0 to 255 form come back in 0 to 1
	/// form while the field keeps the raw value.
	/// </summary>
	public Color CurrentPlayerSkinColor
	{
		get
		{
			
			// The default Color.clear has zero channels, which pass through unchanged.
			return ChangeColorToColor(mCurrentPlayerSkinColor); 
		}
		set { mCurrentPlayerSkinColor = value; }
	}

	/// 将0-255的颜色值转换为0-1的颜色值
	public Color ChangeColorToColor(Color pColor) {
		// Each channel above 1 is divided by 255 and each channel at or below 1 is kept, so the
		// method accepts either scale; a 0 to 255 value of exactly 1 is taken as already scaled.
		Color tmpColor = new Color();
		tmpColor.r = pColor.r <= 1f ? pColor.r : pColor.r / 255f;
		tmpColor.g = pColor.g <= 1f ? pColor.g : pColor.g / 255f;
		tmpColor.b = pColor.b <= 1f ? pColor.b : pColor.b / 255f;
		return tmpColor;
	}
	#endregion
	#region 参与场次数据
	/// 会话次数
	private int mSessionNumber ;

	/// 游戏参与时间
	private float mGameDuration ;

	/// <summary>
	/// Session and duration keys are plain strings, unlike the hashed keys used for the gated
	/// values further down.
	/// </summary>
	private string mSessionNumberKey = "session_number" ;

	private string mGameDurationKey = "game_duration" ;

	/// <summary>
	/// Every assignment writes the value and flushes PlayerPrefs, so the increment in LoadRecord is
	/// saved at once.
	/// </summary>
	public int SessionNumber {
		get {
			return mSessionNumber ;
		}
		set {
			this.mSessionNumber = value ;
			this.savemSessionNumber() ;
		}
	}
	/// <summary>
	/// Writes the counter and then calls SaveRecord, which flushes all pending PlayerPrefs changes,
	/// not only this key.
	/// </summary>
	private void savemSessionNumber() {
		PlayerPrefs.SetInt(mSessionNumberKey , this.mSessionNumber) ;
		this.SaveRecord() ;
	}

	/// <summary>
	/// A missing key reads as 0, so a first launch starts the count at 0 before LoadRecord adds
	/// one.
	/// </summary>
	private void loadSessionNumber() {
		this.mSessionNumber = PlayerPrefs.GetInt(mSessionNumberKey) ;
	}

	/// <summary>
	/// Each assignment saves and flushes, so setting this every frame would flush PlayerPrefs every
	/// frame.
	/// </summary>
	public float GameDuration {
		get {
			return this.mGameDuration ;
		}
		set {
			this.mGameDuration = value ;
			this.saveGameDuration() ;
		}
	}

	/// <summary>
	/// Writes the duration as a float and flushes PlayerPrefs.
	/// </summary>
	private void saveGameDuration() {
		PlayerPrefs.SetFloat(mGameDurationKey , this.mGameDuration) ;
		this.SaveRecord() ;
	}

	private void loadGameDuration() {
		this.mGameDuration = PlayerPrefs.GetFloat(mGameDurationKey) ;
	}
	#endregion
	#region 存档逻辑

	/// - 当有需要转储的数据结构变更时，升级RECORD_VERSION值表明版本号变更
	/// - 游戏重新启动时，会自动检查当前记录的数据结构版本，
	///   如果有变更，则遵照逻辑设定，将变化的数据进行初始化等操作，
	///   然后将新版本号写入存储，自此形成循环版本机制
	/// - 读取过程和写入过程就都和最新版本数据结构保持同步了
	///
	/// :警告: 当发行版本以后，请慎重升级此值，我们尽量应该保持在1，或者一个比较小
	///   的值。

	/// 版本校验用的加密前缀
	private string mEncryptionPrefix ;
	/// <summary>
	/// Filled lazily from the platform UUID on first access; every verification word below includes
	/// it, so a different UUID makes previously stored words fail to match.
	/// </summary>
	public string EncryptionPrefix {
		get {
			if (string.IsNullOrEmpty(mEncryptionPrefix)) {
				mEncryptionPrefix = TallenorPlatformSpecialSettings.UUID ;
			}
			return mEncryptionPrefix ;
		}
	}

	/// 加载上次存档记录
	public void LoadRecord() {
		// Loads stored progress in a fixed order: session count, duration, record version, the
		// invitation limit, scene unlocks, ad removal and the purchase status of each product.
		loadSessionNumber();
		// Increments through the property, which saves and flushes; for example a stored 4 becomes
		// 5 and a fresh install goes from 0 to 1.
		this.SessionNumber++ ;
		loadGameDuration();
		// Sets mLoadedRecordVersion, which UpdateRecordVersion and the flag at the end of this
		// method both read.
		this.LoadRecrodVersion() ;
		// Writes the current version if it differs, but leaves mLoadedRecordVersion holding the
		// value that was read, so RecordVersionIsChanged keeps reporting the change for this
		// session.
		this.UpdateRecordVersion() ;

		// Needs EncryptionPrefix, which is fetched from the platform UUID on first use.
		this.InvitationLoadRemainingTimes() ;

		// Only updates scene ids already in mSceneAllowEnterLimitation, which
		// InitStoreProductInfos seeded earlier in Init.
		this.LoadSceneLimitation() ;

		this.LoadRemoveAdsState() ;
		// Iterates the product list built by InitStoreProductInfos; if that had not run, the loop
		// would throw on a null list.
		foreach (var item in mStoreProductDatas)
		{
			item.LoadPurchaseStatus();
		}
		// The hidden-product dictionary is cleared in InitStoreProductInfos, so this loop has
		// nothing to load unless other code filled it.
		foreach (var item in mHiddenProductDatas.Values)
		{
			item.LoadPurchaseStatus();
		}
		/// 标记检查按钮提示新版本的开关
		mIsFirstCheckNewVersion = (mLoadedRecordVersion != RECORD_VERSION) ;
	}

	/// 记录游戏数据
	public void SaveRecord() {
		// Flushes all pending PlayerPrefs writes to storage; methods that skip this call leave
		// their writes pending until a later flush.
		PlayerPrefs.Save() ;
	}


	/// 版本记录的key
	private string mRecordVersionKey = "record_version" ;

	/// 记录是否第一次检查新版本的标记
	private bool mIsFirstCheckNewVersion = true ;

	/// 读入版本号存档记录时所使用的记录变量
	private int mLoadedRecordVersion ;

	/// <summary>
	/// True for a fresh install (loaded -1) and for any stored version other than RECORD_VERSION,
	/// for example a stored 0 with RECORD_VERSION at 1.
	/// </summary>
	public bool RecordVersionIsChanged {
		get {
			return (mLoadedRecordVersion != RECORD_VERSION) ;
		}
	}

	/// <summary>
	/// Set in LoadRecord from the version check, and writable so other code can turn it off after
	/// the first check.
	/// </summary>
	public bool IsFristCheckNewVersion {
		get {
			return mIsFirstCheckNewVersion ;
		}
		set {
			mIsFirstCheckNewVersion = value ;
		}
	}

	/// <summary>
	/// True only when no version key was found, since LoadRecrodVersion stores -1 for that case and
	/// real versions are not negative.
	/// </summary>
	public bool RecordIsNewInstalled {
		get {
			return (mLoadedRecordVersion < 0) ;
		}
	}

	/// 加载版本号
	private void LoadRecrodVersion() {
		/// 读取本地存档记录的版本号
		if (PlayerPrefs.HasKey(mRecordVersionKey)) {
			// An existing key is read as is; the value is not verified like the gated values
			// below.
			this.mLoadedRecordVersion = PlayerPrefs.GetInt(mRecordVersionKey) ;
		}
		else {
			// -1 marks a missing key, which both RecordVersionIsChanged and RecordIsNewInstalled
			// treat as a new install.
			this.mLoadedRecordVersion = -1 ;
		}

		// Defaults of 1 mean a missing key leaves the flag true; only a stored 0 turns it off.
		if (PlayerPrefs.GetInt("isFristOpenGame", 1) == 0) {
			isFristOpenGame = false;
		}
		if (PlayerPrefs.GetInt("isFristOpenInvitation", 1) == 0) {
			isFristOpenInvitation = false;
		}
		if (PlayerPrefs.GetInt("isFristLockGroomScene", 1) == 0) {
			isFristLockGroomScene = false;
		}
		
	}

	/// 依照当前记录的版本号，判断是否需要更新
	private void UpdateRecordVersion() {
		if (!this.RecordVersionIsChanged) {
			return ;
		}

		/// 修改版本号记录
		PlayerPrefs.SetInt(mRecordVersionKey , RECORD_VERSION) ;
		// Flushes at once, so the new version number is on disk even if the game stops before
		// another save.
		this.SaveRecord() ;
	}
	#endregion
	#region 邀请限制
	/// 初次进入出游次数限制 - 如果永久解除限制，记录值设为int.MaxValue
	private int mInvitationRemainingTimes ;

	/// 出游剩余次数的key
	private string mInvitationRemainngTimesKey = "invitation_remaining_times" ;

	/// <summary>
	/// Stores the count under a hashed key and a verification word beside it; the write is not
	/// flushed here, so it stays pending until the next SaveRecord.
	/// </summary>
	private void InvitationSaveRemainingTimes() {
		// The key is the hash code of the name string turned into text, not the name itself.
		string tmpStr = mInvitationRemainngTimesKey.GetHashCode().ToString() ;
		PlayerPrefs.SetInt(tmpStr , this.mInvitationRemainingTimes) ;

		string tmpVerKey = (mInvitationRemainngTimesKey + "_verification").GetHashCode().ToString() ;
		// The verification word is the hash of the prefix followed by the decimal count, for
		// example the prefix plus "1" for a count of 1; changing either the count or the prefix
		// changes the word.
		int tmpValVerWord = (this.EncryptionPrefix + this.mInvitationRemainingTimes.ToString()).GetHashCode() ;
		PlayerPrefs.SetInt(tmpVerKey , tmpValVerWord) ;
	}

	/// <summary>
	/// A missing key means a first run, which starts with one invitation and saves it; a stored
	/// count is accepted only if its verification word matches.
	/// </summary>
	private void InvitationLoadRemainingTimes() {
		string tmpStr = mInvitationRemainngTimesKey.GetHashCode().ToString() ;
		// Both the value key and the verification key are derived the same way as in
		// InvitationSaveRemainingTimes, so the two methods must change together.
		if (!PlayerPrefs.HasKey(tmpStr)) {
			this.mInvitationRemainingTimes = 1 ;
			this.InvitationSaveRemainingTimes() ;
			return ;
		}

		// Read before verification; if the word does not match, the count is ignored.
		int tmpStoredTime = PlayerPrefs.GetInt(tmpStr) ;
		string tmpVerKey = (mInvitationRemainngTimesKey + "_verification").GetHashCode().ToString() ;
		int tmpPlayRecordVerWord = (this.EncryptionPrefix + tmpStoredTime.ToString()).GetHashCode() ;
		// On a mismatch the field keeps its current value, which is 0 on a new instance, so a
		// mismatched record loads as no invitations left.
		if (tmpPlayRecordVerWord == PlayerPrefs.GetInt(tmpVerKey)) {
			this.mInvitationRemainingTimes = tmpStoredTime ;
		}
	}

	/// 是否时限制已经被永久解除的状态
	public bool InvitationTimesLimitationIsReleased {
		// int.MaxValue is the marker for a permanently lifted limit, so the count can never
		// legitimately reach it through additions.
		get {
			return mInvitationRemainingTimes == int.MaxValue ;
		}
	}

	/// 解除永久限制
	public void InvitationReleaseRemainingTimesLimitation() {
		// Returns early when already lifted, so repeated calls write nothing.
		if (this.InvitationTimesLimitationIsReleased) {
			return ;
		}

		// Saved with the same verification scheme as any count, so the lifted state survives a
		// restart only if the word still matches on load.
		this.mInvitationRemainingTimes = int.MaxValue ;
		this.InvitationSaveRemainingTimes() ;
	}

	/// 是否还拥有出游许可
	public bool InvitationHasRemainingTimes {
		// A lifted limit always allows an invitation; otherwise any count above 0 does, and 0 or a
		// negative count does not.
		get {
			if (this.InvitationTimesLimitationIsReleased) {
				return true ;
			}

			return mInvitationRemainingTimes > 0 ;
		}
	}
	public int InvitationRemainingTimes {
		get{
			return mInvitationRemainingTimes;
		}
	}

	/// <summary>
	/// Does nothing once the limit is lifted; otherwise adds pTimes, which may be negative to spend
	/// invitations, and saves the result.
	/// </summary>
	public void InvitationAddRemainingTimes(int pTimes) {
		if (this.InvitationTimesLimitationIsReleased) {
			return ;
		}
		// The addition is unchecked by default in C#, so a sum past int.MaxValue wraps to a
		// negative number.
		this.mInvitationRemainingTimes += pTimes ;
		this.InvitationSaveRemainingTimes() ;
	}


	/// <summary>
	/// Two hashed keys: one holds the last day a present was recorded, the other the time the next
	/// present unlocks.
	/// </summary>
	private string mDailyPresentLastDayKey = "daily_present_last_date" ;

	private string mDailyPresentNextDayKey = "daily_present_next_date" ;

	/// <summary>
	/// Records today's date once per day with a verification word; a second call on the same day
	/// finds the same string and returns without writing.
	/// </summary>
	public void DailyPresentSaveDate() {
		
		string tmpStr = mDailyPresentLastDayKey.GetHashCode().ToString() ;
		string tmpLastDateVal = PlayerPrefs.GetString(tmpStr) ;
		// ToShortDateString follows the current culture, so the stored text depends on the
		// device's date format; the same format is parsed back in DailyPresentIntervalDays.
		string tmpCurrentDateVal = DateTime.Today.ToShortDateString() ;
		// A matching string means today was already recorded, so neither value nor verification
		// word is rewritten.
		if (tmpLastDateVal == tmpCurrentDateVal) {
			return ;
		}

		PlayerPrefs.SetString(tmpStr , tmpCurrentDateVal) ;

		// The word is the hash of the prefix plus the date text, stored as a string; neither write
		// here is flushed.
		string tmpVerKey = (mDailyPresentLastDayKey + "_verification").GetHashCode().ToString() ;
		string tmpValVerWord = (this.EncryptionPrefix + tmpCurrentDateVal).GetHashCode().ToString() ;
		PlayerPrefs.SetString(tmpVerKey , tmpValVerWord) ;
	}

	/// <summary>
	/// Days between the recorded date and today; a missing value, an unparsable value or a failed
	/// verification all give 0, the same as a same-day record.
	/// </summary>
	public int DailyPresentIntervalDays {
		get {
			string tmpStr = mDailyPresentLastDayKey.GetHashCode().ToString() ;
			string tmpLastDateVal = PlayerPrefs.GetString(tmpStr) ;
			// No recorded date means no present has been logged yet, which reads as 0 days.
			if (string.IsNullOrEmpty(tmpLastDateVal)) {
				return 0 ;
			}

			DateTime tmpLastDateTime ;
			// TryParse uses the current culture, matching how the date was written; text that does
			// not parse gives 0 rather than throwing.
			if (!DateTime.TryParse(tmpLastDateVal , out tmpLastDateTime)) {
				return 0 ;
			}

			// The word is rebuilt from the stored text, not from the parsed date, so it matches
			// exactly the string that was saved.
			string tmpVerKey = (mDailyPresentLastDayKey + "_verification").GetHashCode().ToString() ;
			string tmpValVerWord = (this.EncryptionPrefix + tmpLastDateVal).GetHashCode().ToString() ;
			if (tmpValVerWord != PlayerPrefs.GetString(tmpVerKey)) {
				return 0 ;
			}

			// Both dates are at midnight, so the result is whole days, for example a record from
			// three days ago gives 3.
			return (DateTime.Today - tmpLastDateTime).Days ;
		}
	}

	/// <summary>
	/// Reads the stored unlock time; a missing or unparsable value returns the current time, which
	/// makes the unlock read as due.
	/// </summary>
	private DateTime GetNextDailyPresentStartTime() {
		string tmpStr = mDailyPresentNextDayKey.GetHashCode().ToString() ;
		string tmpLastDateVal = PlayerPrefs.GetString(tmpStr) ;
		// An empty value means no timer was ever set.
		if (string.IsNullOrEmpty(tmpLastDateVal)) {
			return DateTime.Now ;
		}

		DateTime tmpLastDateTime ;
		if (!DateTime.TryParse(tmpLastDateVal , out tmpLastDateTime)) {
			return DateTime.Now ;
		}

		return tmpLastDateTime ;
	}

	/// <summary>
	/// Clears the shown flag, stores an unlock time eight hours from now and flushes; the clear
	/// goes through the property, which flushes as well.
	/// </summary>
	public void SetNextDailyPresentStartTime() {
		nextDailyPresentMessageIsShowed = false;
		string tmpStr = mDailyPresentNextDayKey.GetHashCode().ToString() ;
		// The "G" format keeps whole seconds, so the stored time loses its fraction; it is parsed
		// back with DateTime.TryParse under the same culture.
		string tmpCurrentDateVal = DateTime.Now.AddHours(8).ToString("G") ;

		PlayerPrefs.SetString(tmpStr , tmpCurrentDateVal) ;
		this.SaveRecord() ;
	}

	/// <summary>
	/// Kept in a hashed key but with no verification word; a missing key reads as 1, so the flag
	/// starts true on a fresh install.
	/// </summary>
	public bool nextDailyPresentMessageIsShowed {
		get {
			string tmpKey = (mDailyPresentNextDayKey + "_IsShowed").GetHashCode().ToString();
			// Any stored value other than 0 counts as true.
			return (PlayerPrefs.GetInt(tmpKey, 1) == 0) ? false : true;
		}
		
		// Stores 1 or 0 and flushes at once.
		set {
			string tmpKey = (mDailyPresentNextDayKey + "_IsShowed").GetHashCode().ToString();
			PlayerPrefs.SetInt(tmpKey, (value == true) ? 1 : 0);
			this.SaveRecord();
		}
	}


	/// <summary>
	/// True once the remaining time is zero or negative, for example an unlock time set eight hours
	/// ago reads as open.
	/// </summary>
	public bool NextDailyPresentCanUnlocked {
		get {
			if (this.UnlockRemainingTimespan.TotalSeconds > 0) {
				return false ;
			}

			return true ;
		}
	}

	/// <summary>
	/// The stored unlock time minus now; with no stored time, the start time is read first as
	/// DateTime.Now and the later DateTime.Now is not earlier, so the span is zero or slightly
	/// negative.
	/// </summary>
	public TimeSpan UnlockRemainingTimespan {
		get {
			DateTime tmpFromTime = this.GetNextDailyPresentStartTime() ;
			TimeSpan tmpTimeSpan = tmpFromTime - DateTime.Now ;

			return tmpTimeSpan ;
		}
	}

	#endregion
	#region 场景限制
	/// <summary>
	/// The groom scene has its own rules; every other scene uses the stored unlock table directly.
	/// </summary>
	public bool IsSceneAllowEnter(GameSceneId pSceneId) {
		if (pSceneId == GameSceneId.GroomDress) {
			// A bought unlock opens the scene and also clears the first-from-cover and first-lock
			// flags in memory and in PlayerPrefs, without flushing.
			if (this.IsSceneReleasedAllowEnter(pSceneId)) {
				FirstFromCover = false;
				PlayerPrefs.SetInt("FirstFromCover", 0);
				isFristLockGroomScene = false;
				PlayerPrefs.SetInt("isFristLockGroomScene", 0);
				return true ;
			}
			else {
				// Still locked and still on its first lock: entry is refused.
				if (isFristLockGroomScene) {
					return false ;
				}
				else {
					// After the first lock, the scene opens while the first invitation has not
					// been opened yet.
					if (!isFristLockGroomScene && this.isFristOpenInvitation) {
						return true ;
					}
					// Otherwise entry depends on the daily-present timer, opening when the unlock
					// time has passed.
					if (this.NextDailyPresentCanUnlocked) {
						return true ;
					}
					else {
						return false ;
					}
				}
			}
		}
		// For other scenes the result equals IsSceneReleasedAllowEnter.
		return this.IsSceneReleasedAllowEnter(pSceneId);
	}

	/// <summary>
	/// Scenes not in the table count as open, so only the four seeded ids can be locked.
	/// </summary>
	public bool IsSceneReleasedAllowEnter(GameSceneId pSceneId) {
		if (mSceneAllowEnterLimitation.ContainsKey(pSceneId)) {
			return mSceneAllowEnterLimitation[pSceneId];
		}
		return true;
	}

	/// <summary>
	/// Sets each listed scene's flag, saves it, and for the groom scene also lifts the invitation
	/// limit; nothing here flushes PlayerPrefs.
	/// </summary>
	public void ReleaseSceneAllowEnter(GameSceneId[] pSceneIds, bool pAllowEnter)
	{
		foreach (var item in pSceneIds)
		{
			// The indexer adds ids not already present, so this can also extend the table beyond
			// the seeded scenes.
			mSceneAllowEnterLimitation[item] = pAllowEnter;
			// Unlocking the groom scene lifts the invitation limit as well, so both unlock
			// together.
			if (item == GameSceneId.GroomDress)
			{
				InvitationReleaseRemainingTimesLimitation();
			}
			this.SaveSceneLimitation(item , pAllowEnter) ;
		}
	}

	/// <summary>
	/// Seeded in InitStoreProductInfos with per-group defaults and updated from storage in
	/// LoadSceneLimitation.
	/// </summary>
	private Dictionary<GameSceneId, bool> mSceneAllowEnterLimitation;

	//初次进入场景限制key
	private string mSceneAllowEnterKey = "scene_allow_enter_id" ;

	/// <summary>
	/// Reads a stored flag for each seeded scene id; a stored value can only open a scene, never
	/// close it.
	/// </summary>
	private void LoadSceneLimitation() {          
		List<GameSceneId> tmpKeys = new List<GameSceneId>() ;
		// The keys are copied into a list first because the loop writes into the dictionary, and
		// changing a dictionary while enumerating it directly throws.
		tmpKeys.AddRange(this.mSceneAllowEnterLimitation.Keys) ;
		foreach (var itemGameSceneId in tmpKeys) {
			string tmpDataKey = this.MakeSceneAllowEnterKey(itemGameSceneId) ;
			// A missing key leaves the seeded default in place.
			if (!PlayerPrefs.HasKey(tmpDataKey)) {
				continue ;
			}
			int tmpReleasedSceneAllow = PlayerPrefs.GetInt(tmpDataKey) ;
			// A stored 0 is skipped, so a scene opened by default for user group B stays open
			// regardless of what was saved.
			if (tmpReleasedSceneAllow != 0) {
				string tmpDataVerKey = (tmpDataKey + "_verification").GetHashCode().ToString() ;
				int tmpValDataVerWord = (this.EncryptionPrefix + tmpReleasedSceneAllow.ToString()).GetHashCode() ;
				// The stored value is accepted only if its verification word matches; a mismatch
				// leaves the default.
				if (tmpValDataVerWord == PlayerPrefs.GetInt(tmpDataVerKey)) {
					this.mSceneAllowEnterLimitation[itemGameSceneId] = true ;
				}
			}
		}
	}

	/// <summary>
	/// Writes 1 or 0 and a verification word for that value; not flushed here.
	/// </summary>
	private void SaveSceneLimitation(GameSceneId pSceneId , bool pAllowEnter) {
		string tmpDataKey = this.MakeSceneAllowEnterKey(pSceneId) ;
		int tmpSaveVal = pAllowEnter ? 1 : 0 ;
		PlayerPrefs.SetInt(tmpDataKey , tmpSaveVal) ;
		// The verification key is the hash of the already hashed value key plus a suffix.
		string tmpDataVerKey = (tmpDataKey + "_verification").GetHashCode().ToString() ;
		int tmpValDataVerWord = (this.EncryptionPrefix + tmpSaveVal.ToString()).GetHashCode() ;
		PlayerPrefs.SetInt(tmpDataVerKey , tmpValDataVerWord) ;
	}

	/// <summary>
	/// Builds a name such as the prefix plus "_" plus the scene id's name, then stores its hash
	/// code as text.
	/// </summary>
	private string MakeSceneAllowEnterKey(GameSceneId pSceneId) {
		string tmpKey = string.Format("{0}_{1}" , mSceneAllowEnterKey , pSceneId) ;
		return tmpKey.GetHashCode().ToString() ;
	}
	#endregion
	#region 取消广告内购相关
	/// 是否取消广告相关
	private bool mAdsIsRemoved ;

	/// 是否取消广告相关 - 只读
	public bool AdsIsRemoved {
		// Read-only view of the field set by RemoveAds or LoadRemoveAdsState.
		get {
			return mAdsIsRemoved ;
		}
	}

	/// 记录取消广告的状态
	public void RemoveAds() {
		// Already removed: nothing is written again.
		if (mAdsIsRemoved) {
			return ;
		}

		mAdsIsRemoved = true ;
		this.SaveRemoveAdsState(true) ;
	}

	/// 取消广告的key
	private string mRemoveAdsStateKey = "remove_ads" ;

	/// 记录取消广告的save key
	private void SaveRemoveAdsState(bool pRemoveAds) {
		// Stored and verified the same way as the invitation count, then flushed.
		string tmpRemoveAdsKey = mRemoveAdsStateKey.GetHashCode().ToString() ;
		int tmpRemoveAds = pRemoveAds ? 1 : 0 ;
		PlayerPrefs.SetInt(tmpRemoveAdsKey , tmpRemoveAds) ;
		string tmpValVerKey = (mRemoveAdsStateKey + "_verification").GetHashCode().ToString() ;
		int tmpValVerWord = (this.EncryptionPrefix + tmpRemoveAds.ToString()).GetHashCode() ;
		PlayerPrefs.SetInt(tmpValVerKey , tmpValVerWord) ;
		this.SaveRecord() ;
	}

	/// <summary>
	/// Starts from false, so a missing key or a failed check leaves ads on.
	/// </summary>
	private void LoadRemoveAdsState() {
		mAdsIsRemoved = false ;
		string tmpRemoveAdsKey = mRemoveAdsStateKey.GetHashCode().ToString() ;
		// No key means no purchase was ever recorded.
		if (!PlayerPrefs.HasKey(tmpRemoveAdsKey)) {
			return ;
		}
		int tmpPlayRecordAct = PlayerPrefs.GetInt(tmpRemoveAdsKey) ;
		string tmpValVerKey = (mRemoveAdsStateKey + "_verification").GetHashCode().ToString() ;
		int tmpValVerWord = (this.EncryptionPrefix + tmpPlayRecordAct.ToString()).GetHashCode() ;
		// A matching word is required; the stored number must also equal 1 to count as removed.
		if (tmpValVerWord == PlayerPrefs.GetInt(tmpValVerKey)) {
			mAdsIsRemoved = (tmpPlayRecordAct == 1) ;
		}
	}
	#endregion

	#region sceneName
	/// <summary>
	/// Public map from scene id to scene name; callers can read or change it directly.
	/// </summary>
	public Dictionary<GameSceneId, string> mSceneName;
	/// <summary>
	/// Builds a new dictionary each call, discarding any earlier contents.
	/// </summary>
	public void InitSceneNameInfos() {
		this.mSceneName = new Dictionary<GameSceneId, string>();
		this.mSceneName.Add(GameSceneId.Main , "CoverPage") ;
		this.mSceneName.Add(GameSceneId.Role , "Home") ;
		this.mSceneName.Add(GameSceneId.Spa , "Spa") ;
		this.mSceneName.Add(GameSceneId.Makeup , "MakeUp") ;
		this.mSceneName.Add(GameSceneId.Dress , "DressUp");
		this.mSceneName.Add(GameSceneId.Store , "Store") ;

		this.mSceneName.Add(GameSceneId.Photo , "Photo") ;
		this.mSceneName.Add(GameSceneId.Dance , "Dance") ;
		this.mSceneName.Add(GameSceneId.GroomDress , "GroomDress") ;
		
		this.mSceneName.Add(GameSceneId.PlayerChoose , "PlayerChoose");
		this.mSceneName.Add(GameSceneId.Wedding , "Wedding");
		this.mSceneName.Add(GameSceneId.Map , "Map");
	}
	#endregion
	#region time change
	/// <summary>
	/// Turns a whole-second Unix timestamp string into a local DateTime.
	/// </summary>
	public static DateTime GetTime(string timeStamp)
	{
		// The epoch is shifted into local time through the current time zone before the offset is
		// added.
		DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		// Appending seven zeros multiplies the seconds by ten million, the number of
		// 100-nanosecond ticks per second, for example "60" becomes 600000000 ticks, one minute;
		// text that is not digits throws in long.Parse.
		long lTime = long.Parse(timeStamp + "0000000");
		TimeSpan toNow = new TimeSpan(lTime);
		return dtStart.Add(toNow);
	}
	
	/// <summary>
	/// The reverse of GetTime: seconds from the local epoch to the given time.
	/// </summary>
	public static int ConvertDateTimeInt(DateTime time)
	{
		DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); 
		// The cast truncates any fraction of a second, and the result must fit in int.
		return (int)(time - startTime).TotalSeconds; 
	}
	#endregion
	#region 换装数据点
	/// <summary>
	/// Each string holds six pairs separated by semicolons, with two comma-separated numbers per
	/// pair; InitRoleData parses each into a six-by-two table.
	/// </summary>
	string mLianDaXiao = "90.00,0.00;75.00,0.00;55.00,0.00;35.00,0.00;15.00,0.00;0.00,75.00";
	string mYanShangXia = "0.00,90.00;0.00,75.00;0.00,15.00;15.00,0.00;75.00,0.00;90.00,0.00";
	string mYanKuanZhai = "0.00,90.00;0.00,75.00;0.00,35.00;20.00,0.00;75.00,0.00;90.00,0.00";
	string mBiZiShangXia = "0.00,90.00;0.00,75.00;0.00,55.00;35.00,0.00;55.00,0.00;85.00,0.00";
	string mBiZiKuanZhai = "0.00,90.00;0.00,55.00;0.00,35.00;0.00,15.00;55.00,0.00;75.00,0.00";
	string mBiZiGaoDi = "0.00,90.00;0.00,75.00;0.00,35.00;0.00,15.00;55.00,0.00;90.00,0.00";
	string mZuiHouBao = "0.00,90.00;0.00,75.00;0.00,55.00;0.00,35.00;0.00,15.00;75.00,0.00";
	string mZuiKuanZhai = "0.00,90.00;0.00,75.00;0.00,55.00;15.00,0.00;35.00,0.00;80.00,0.00";
	string mXiaBaChangDuan = "0.00,90.00;0.00,75.00;0.00,10.00;55.00,0.00;75.00,0.00;90.00,0.00";

	/// <summary>
	/// Pack names granted by the dress and unlock-all products; they must match the pack names
	/// registered in InitDressConfigurationInfos.
	/// </summary>
	string[] lockDressModelPacks = {
		"model_basic_002",
		"model_bouquet_002",
		"model_dress_002",
		"model_hair_002",
		"model_jewelry_002",
		"model_shoes_002",
		"model_veil_002",
		"model_gloves_002",
		"model_makeup_002",
		"model_ring_002",
		"model_role_002"
	};
	/// <summary>
	/// One six-by-two table per role item type, filled by InitRoleData.
	/// </summary>
	private Dictionary<RoleItemTypes, float[,]> mRoleCateGoryData;
	/// <summary>
	/// Add throws ArgumentException if this runs twice on the same object, since the keys are
	/// already present.
	/// </summary>
	private void InitRoleData(){
		mRoleCateGoryData = new Dictionary<RoleItemTypes, float[,]>();
		mRoleCateGoryData.Add(RoleItemTypes.LianDaXiao, GetRoleDatasFormString(mLianDaXiao));        
		mRoleCateGoryData.Add(RoleItemTypes.YanShangXia, GetRoleDatasFormString(mYanShangXia));
		mRoleCateGoryData.Add(RoleItemTypes.YanKuanZhai, GetRoleDatasFormString(mYanKuanZhai));
		mRoleCateGoryData.Add(RoleItemTypes.BiZiShangXia, GetRoleDatasFormString(mBiZiShangXia));
		mRoleCateGoryData.Add(RoleItemTypes.BiZiKuanZhai, GetRoleDatasFormString(mBiZiKuanZhai));
		mRoleCateGoryData.Add(RoleItemTypes.BiZiGaoDi, GetRoleDatasFormString(mBiZiGaoDi));
		mRoleCateGoryData.Add(RoleItemTypes.ZuiHouBao, GetRoleDatasFormString(mZuiHouBao));
		mRoleCateGoryData.Add(RoleItemTypes.ZuiKuanZhai, GetRoleDatasFormString(mZuiKuanZhai));
		mRoleCateGoryData.Add(RoleItemTypes.XiaBaChangDuan, GetRoleDatasFormString(mXiaBaChangDuan));
	}
	/// <summary>
	/// With the default -1 this returns the stored table itself, so writing into it changes the
	/// shared data; any other index copies one row into a new one-by-two array.
	/// </summary>
	public float[,] GetRoleValue(RoleItemTypes pTypes, int pIndex = -1){
		float[,] datas = mRoleCateGoryData [pTypes];
		// For example GetRoleValue(RoleItemTypes.LianDaXiao, 5) reads the sixth pair "0.00,75.00"
		// and returns {{0, 75}}; an index outside 0 to 5 throws IndexOutOfRangeException.
		if (pIndex != -1) {
			datas = new float[1,2];
			datas[0,0] = mRoleCateGoryData[pTypes][pIndex, 0];
			datas[0,1] = mRoleCateGoryData[pTypes][pIndex, 1];
		}
		return datas;
	}
	/// <summary>
	/// Parses pairs into a fixed six-row table; fewer than six pairs leave the remaining rows at 0,
	/// and more than six throws when writing row 6.
	/// </summary>
	private float[,] GetRoleDatasFormString(string pVal){
		float[,] datas = new float[6, 2];
		// Splits on semicolons after trimming the whole string, so surrounding spaces do not
		// create an empty last pair; a trailing semicolon would.
		string[] tmpPairs = pVal.Trim().Split(';');
		// Row i comes from the i-th pair, so the order in the source string is the order of the
		// rows.
		for(int i = 0; i < tmpPairs.Length; i++){
			string[] tmpPair = tmpPairs[i].Trim().Split(',');
			// Invariant culture makes the dot the decimal separator whatever the device language,
			// so "15.00" parses as 15 rather than failing.
			datas[i,0] = float.Parse(tmpPair[0], System.Globalization.CultureInfo.InvariantCulture);
			datas[i,1] = float.Parse(tmpPair[1], System.Globalization.CultureInfo.InvariantCulture);
		}
		return datas;
	}
	#endregion
	#region spa data

	/// <summary>
	/// Each position table lists rows of two numbers; the bool arrays beside them hold one flag per
	/// row, filled in InitSpaInfos.
	/// </summary>
	public float[,] mRandPimplePos;
	public bool[] mIsCanEaserPimple;
	public bool[] mIsOverPimple;

	public float[,] mRandMaskMarkPos;
	public bool[] mIsOverCleanser;
	public bool[] mIsOverMask;
	public bool[] mIsOverCorneum;
	public bool[] mIsOverConcealer;

	public float[,] mRandPouchMarkPos;
	public bool[] mIsOverPouch;

	public float[,] mRandconcealerMarkPos;
	/// <summary>
	/// Recreates every spa array, so calling it again clears all flags back to false.
	/// </summary>
	private void InitSpaInfos(){
		mRandPimplePos = new float[,]{{0.42089844f, 0.36816406f}, {0.36523438f,0.4404297f}, {0.49804688f,0.6425781f}, {0.57421875f,0.63671875f}, {0.6484375f,0.42578125f},{0.5683594f,0.55859375f}};
		// Sized 10, while the pimple position table has six rows; the other flag arrays match the
		// row count of their position tables.
		mIsCanEaserPimple = new bool[10];
		mIsOverPimple = new bool[6];
		mRandMaskMarkPos = new float[,]{{0.4638672f,0.64746094f},{0.64160156f,0.6435547f},{0.44433594f,0.42871094f},{0.5527344f,0.47851562f},{0.6611328f,0.42871094f},{0.5517578f,0.47851562f}};
		mIsOverCleanser = new bool[6];
		mIsOverCorneum = new bool[6];
		mIsOverMask = new bool[6];
		mIsOverConcealer = new bool[6];
		mRandPouchMarkPos = new float[,]{{0.3466797f,0.47753906f},{0.75878906f,0.47558594f}};
		mIsOverPouch = new bool[2];
		mRandconcealerMarkPos = new float[,]{{0.44433594f,0.42871094f},{0.6611328f,0.42871094f}};
	}
	#endregion
	#region 购物物品数据

	/// <summary>
	/// Products shown in the store, in the order they are added in InitStoreProductInfos.
	/// </summary>
	private List<TallenorStoreProductItemData> mStoreProductDatas;

	/// <summary>
	/// Keyed by product id; HiddenStoreData reads it, and InitStoreProductInfos clears it.
	/// </summary>
	private Dictionary<GameStoreProductId, TallenorStoreProductItemData> mHiddenProductDatas;

	/// <summary>
	/// Seeds scene locks from the user group, then rebuilds the product list; the same object lists
	/// are cleared rather than replaced, so references held elsewhere see the new contents.
	/// </summary>
	private void InitStoreProductInfos() {
		if (mSceneAllowEnterLimitation == null) {
			mSceneAllowEnterLimitation = new Dictionary<GameSceneId, bool>();
		}
		else {
			mSceneAllowEnterLimitation.Clear();
		}
		// Group B starts with spa and photo open; other groups start with them locked.
		mSceneAllowEnterLimitation.Add(GameSceneId.Spa, this.Group == UserGroup.B);
		mSceneAllowEnterLimitation.Add(GameSceneId.Photo, this.Group == UserGroup.B);
		// The groom scene starts locked for every group, and dance starts open.
		mSceneAllowEnterLimitation.Add(GameSceneId.GroomDress, false);
		mSceneAllowEnterLimitation.Add(GameSceneId.Dance, true);

		// Product ids come from the plugin for the current group, so changing Group changes the
		// ids the next time this runs.
		var playPlugin = GamePluginManager.ShareManager;
		TallenorStoreProductItemData tmpProductData = null;
		if (mStoreProductDatas == null) {
			mStoreProductDatas = new List<TallenorStoreProductItemData>();
		}
		else {
			mStoreProductDatas.Clear();
		}

		// The unlock-all product bundles four contents: the dress packs, the invitation limit,
		// three scene unlocks and ad removal.
		tmpProductData = new TallenorStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.Unlock_All, this.Group, true),
		                                              "txt_store_product_title_01",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              new TallenorStoreProductItemContentBaseData[] {
		                                              	new GameStoreProductItemContentDressModelPackData(lockDressModelPacks),
		                                              	new GameStoreProductItemContentInvitationLimitationData(),
		                                              	new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.GroomDress, GameSceneId.Spa, GameSceneId.Photo}),
		                                              	new GameStoreProductItemContentRemoveAdsData()
		                                              });
		mStoreProductDatas.Add(tmpProductData);

		// The dance product's content unlocks the groom scene, not the dance scene.
		tmpProductData = new TallenorStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.SceneLimitation_Dance, this.Group, true),
		                                              "txt_store_product_title_02",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              new TallenorStoreProductItemContentBaseData[] {
		                                              	new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.GroomDress})
		                                              });
		mStoreProductDatas.Add(tmpProductData);

		tmpProductData = new TallenorStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.Dresses, this.Group, true),
		                                              "txt_store_product_title_05",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              new TallenorStoreProductItemContentBaseData[] {
		                                              	new GameStoreProductItemContentDressModelPackData(lockDressModelPacks)
		                                              });
		mStoreProductDatas.Add(tmpProductData);

		tmpProductData = new TallenorStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.SceneLimitation_Spa, this.Group, true),
		                                              "txt_store_product_title_03",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              new TallenorStoreProductItemContentBaseData[] {
		                                              	new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.Spa})
		                                              });
		mStoreProductDatas.Add(tmpProductData);

		tmpProductData = new TallenorStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.SceneLimitation_Photo, this.Group, true),
		                                              "txt_store_product_title_04",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              new TallenorStoreProductItemContentBaseData[] {
		                                              	new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] {GameSceneId.Photo})
		                                              });
		mStoreProductDatas.Add(tmpProductData);

		// Ad removal always carries the ad content; group B also gets the dress packs in the same
		// product.
		List<TallenorStoreProductItemContentBaseData> tmpRemoveAdsContents = new List<TallenorStoreProductItemContentBaseData>();
		tmpRemoveAdsContents.Add(new GameStoreProductItemContentRemoveAdsData());
		if (this.Group == UserGroup.B) {
			tmpRemoveAdsContents.Add(new GameStoreProductItemContentDressModelPackData(lockDressModelPacks));
		}
		// Built as the game-specific product type, with one more argument than the others.
		tmpProductData = new GameStoreProductItemData(this.EncryptionPrefix,
		                                              playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.RemoveAds, this.Group, true),
		                                              "txt_store_remove_ads",
		                                              new TallenorUISpriteButtonData(string.Empty, string.Empty),
		                                              string.Empty,
		                                              tmpRemoveAdsContents.ToArray(),
		                                              "txt_store_no_ads");
		mStoreProductDatas.Add(tmpProductData);

		// Cleared and left empty here, so HiddenStoreData returns null for any id unless other
		// code adds entries.
		if (mHiddenProductDatas == null) {
			mHiddenProductDatas = new Dictionary<GameStoreProductId, TallenorStoreProductItemData>();
		}
		else {
			mHiddenProductDatas.Clear();
		}
	}

	/// <summary>
	/// Returns the live list; MigratePurchases and RestorePurchases act on its items directly.
	/// </summary>
	public List<TallenorStoreProductItemData> StoreProductDatas
	{
		get { return mStoreProductDatas; }
	}


	/// <summary>
	/// Returns null for ids not in the hidden table.
	/// </summary>
	public TallenorStoreProductItemData HiddenStoreData(GameStoreProductId pProductId) {
		if (!mHiddenProductDatas.ContainsKey(pProductId)) {
			return null ;
		}
		return mHiddenProductDatas[pProductId] ;
	}

	/// <summary>
	/// Marks the first product whose bundle id matches and flushes; an id matching no product does
	/// nothing and saves nothing.
	/// </summary>
	public void PurchaseStoreProduct(string pProductBundleId, bool isNew = true)
	{
		foreach (var item in mStoreProductDatas)
		{
			if (item.BundleId == pProductBundleId)
			{
				// isNew is passed through to the product; restore and migration pass false.
				item.Purchase(isNew);
				this.SaveRecord() ;
				break;
			}
		}
	}

	/// <summary>
	/// Stored as an int in PlayerPrefs and read on each access, so a missing key reads as
	/// UserGroup.Default.
	/// </summary>
	public UserGroup Group
	{
		get { return (UserGroup)PlayerPrefs.GetInt("UserGroup", (int)UserGroup.Default); }
		set { PlayerPrefs.SetInt("UserGroup", (int)value); }
	}

	/// <summary>
	/// Looks up the ad-removal id for the current group with the plugin's third argument false,
	/// unlike the true used when the products were built, and returns false when no product's
	/// bundle id matches.
	/// </summary>
	public bool HasRemoveAds()
	{
		var playPlugin = GamePluginManager.ShareManager;
		// The id returned here is compared with BundleId as a string, so it must equal the id
		// stored on the product for the lookup to succeed.
		var productId =  playPlugin.StoreProductBundleIdentifierForUserGroup(GameStoreProductId.RemoveAds, this.Group, false);
		foreach (var item in mStoreProductDatas)
		{
			if (item.BundleId == productId)
			{
				return item.IsContentsObtained;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as one product reports a purchase; products are checked in list order.
	/// </summary>
	public bool HasAnyStorePurchase()
	{
		var playPlugin = GamePluginManager.ShareManager;
		foreach (var item in mStoreProductDatas)
		{
			if (item.IsPurchased())
			{
				Debug.LogWarning("Purchased : " + item.BundleId);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when the group is anything but Default, despite the local variable's name.
	/// </summary>
	bool WasAssignedUserGroup()
	{
		var isDefault = (Group != UserGroup.Default);
		Debug.LogFormat("Migration : WasAssignedUserGroup = '{0}' , New group = '{1}'", isDefault.ToString(), Group.ToString());
		return isDefault;
	}

	/// <summary>
	/// Runs only for a non-default group; rebuilds the products for that group, then for every
	/// product id whose default-group item has a purchase count above 0 marks the matching
	/// current-group product as purchased.
	/// </summary>
	public void MigratePurchases()
	{
		if (!WasAssignedUserGroup())
		{
			return;
		}
		Debug.Log("Migration : Migrating purchases.");

		// Rebuilding the list replaces the product objects, so the marks made below land on the
		// new objects.
		InitStoreProductInfos();
		var playPlugin = GamePluginManager.ShareManager;
		
		// Walks every value of the product-id enum, including ids with no store product, which the
		// null check below skips.
		foreach (GameStoreProductId productId in Enum.GetValues(typeof(GameStoreProductId)))
		{
			var defaultProductId = playPlugin.StoreProductBundleIdentifierForUserGroup(productId, UserGroup.Default, false);
			var customProductId = playPlugin.StoreProductBundleIdentifierForUserGroup(productId, this.Group, false);
			Debug.LogFormat("Migration : mapping product '{0}' to '{1}'", defaultProductId, customProductId);
			// Either id being null means the product has no mapping for one of the groups, so it
			// is skipped.
			if (defaultProductId == null || customProductId == null)
				continue;

			var allItems = Unibiller.AllPurchasableItems;
			// Array.Find returns the first billing item whose local id equals the default id, or
			// null if there is none.
			var aItem = Array.Find(allItems, x => x.LocalId == defaultProductId);

			// A purchase count above 0 on the default item is the evidence of an earlier purchase.
			if (aItem != null && Unibiller.GetPurchaseCount(aItem.Id) > 0)
			{
				Debug.LogFormat("Migration : migrating product '{0}' to '{1}'", defaultProductId, customProductId);
				foreach (var pd in StoreProductDatas)
				{
					if (pd.BundleId == customProductId)
					{
						// Every product with a matching bundle id is marked, not only the first,
						// and isNew is false.
						pd.Purchase(isNew: false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Re-marks every billing item with a purchase count above 0, then refreshes the store price
	/// labels.
	/// </summary>
	public void RestorePurchases()
	{
		Debug.Log("Migration : Restoring purchases.");
		foreach (var product in Unibiller.AllPurchasableItems)
		{
			// Items with no recorded purchase are skipped.
			if (Unibiller.GetPurchaseCount(product) > 0)
			{
				Debug.LogFormat("Migration : Restoring purchased item {0}.", product.LocalId);
				// Routes through PurchaseStoreProduct, so a local id that matches no current
				// product is ignored, and each match flushes PlayerPrefs.
				SharedData.PurchaseStoreProduct(product.LocalId, isNew: false);
			}
		}

		// Runs after all items are restored, so the labels reflect the final state.
		GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
	}

	/// <summary>
	/// Stores the group first, so even the Default case is written before the early return.
	/// </summary>
	public void SetGroup(UserGroup uGroup)
	{
		Debug.LogFormat("Migration : SetGroup {0}", uGroup.ToString());
		// Writes the group to PlayerPrefs without flushing; later saves in MigratePurchases, such
		// as a product purchase, flush it along with everything else.
		Group = uGroup;
		// Default is stored but nothing is migrated, since MigratePurchases would return at once
		// for that group anyway.
		if (uGroup == UserGroup.Default)
		{
			Debug.LogWarning("Migration : Cannot migrate to default group. Skipping.");
			return;
		}
		MigratePurchases();
	}

	#endregion

}
