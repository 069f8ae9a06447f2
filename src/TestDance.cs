/*
 * Tests the rhythm-game button data. Start looks up the score labels and the single and double
 * click button objects, subscribes to the button score event and starts loading a dance index file
 * from the project folder. Once the file has loaded, a coroutine started on each frame counts
 * frames and shows and positions the buttons whose ShowTime equals the count. addScore adds each
 * reported score to Coco and to two simulated dancers with random offsets.
 */
using UnityEngine;
using System.Collections;

using TallenorCommon.EmbeddedAdvertising;

/// <summary>
/// 测试音游文件管理脚本
/// </summary>
public class TestDance : MonoBehaviour 
{
	private TallenorDanceButtonIndexData mDanceIndexData;
	/// <summary>
	/// Frame counter compared with each button's ShowTime; it advances only after index data has
	/// been stored.
	/// </summary>
	private int mCurDanceTime;
	private GameObject mDanceClick;
	private GameObject mDanceDoubleClick;
    private Transform mUIRootTrans;
    //设定一个coco的初始分数
    float mCocoScore ;
    //设定一个模拟选手1的初始分数
    float mDancer1Score ;
    //设定一个模拟选手2的初始分数
    float mDancer2Score ;
    UILabel mCocoScoreLabel;
    UILabel mDancer1ScoreLabel;
    UILabel mDancer2ScoreLabel;   
    

	// Use this for initialization
	void Start () 
	{
        mUIRootTrans = GameObject.FindWithTag("UI_Root").transform;
        mCocoScoreLabel = GameObject.Find("Label - Coco - Score").GetComponent<UILabel>();
        mDancer1ScoreLabel = GameObject.Find("Label - Dancer1 - Score").GetComponent<UILabel>();
        mDancer2ScoreLabel = GameObject.Find("Label - Dancer2 - Score").GetComponent<UILabel>();
        mCocoScoreLabel.text = mCocoScore.ToString();
        mDancer1ScoreLabel.text = mDancer1Score.ToString();
        mDancer2ScoreLabel.text = mDancer2Score.ToString();
        
		mDanceClick = GameObject.FindWithTag("DanceClick");
		mDanceDoubleClick = GameObject.FindWithTag("DanceDoubleClick");
		mDanceClick.GetComponent<DanceSceneButtonClick>().Init();
		mDanceDoubleClick.GetComponent<DanceSceneButtonDoubleClick>().init();

		// 监听音游编辑的score事件
        DanceSceneButton.sendScore += addScore;
		
		// Both buttons are initialised first, then hidden until their show time arrives.
		mDanceClick.SetActive(false);
		mDanceDoubleClick.SetActive(false);

		// 载入索引文件
		TallenorDanceDataManager testDanceManager = new TallenorDanceDataManager();
		// Cuts dataPath after its last slash to get the project root, so …/Proj/Assets becomes
		// …/Proj/, then appends the json path as a file URL.
		string tStrPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/") + 1);
		string tStrFilePath = "file://" + tStrPath + "Assets/CocoCommon/EmbeddedAdvertising/Test/dance.json";

		StartCoroutine(testDanceManager.DownloadDanceData(tStrFilePath, DanceDataDownloadFinished));
	}

	// Update is called once per frame
	void Update () 
	{
		// Starts a new coroutine on every frame. Each one waits for the end of that frame, makes
		// one pass over the button data and advances mCurDanceTime by one.
		StartCoroutine(DanceTimeShowButton());
	}

	void OnDestroy ()
	{
		// Removes the handler from the static event so the destroyed object is no longer called.
		DanceSceneButton.sendScore -= addScore;
	}

    /// <summary>
    /// 这个是通信方法，用于响应音游UI点击按钮发出的信号
    /// 收到的分数为按钮设定的分数，这个方法用于模拟点击得分
    /// </summary>
    /// <param name="pScore"></param>
    private void addScore(int pScore,bool pCanClick)
    {
        mCocoScore += pScore;
        mCocoScoreLabel.text = mCocoScore.ToString();
        //设定一个随机数
        float tRandom = UnityEngine.Random.Range(-2f,2f);
        // The ternary binds before +=, so a dancer gains pScore plus the random offset, or nothing
        // if that sum isn't positive. With pScore 1 and offset -1.5 it adds 0; with pScore 10 and
        // offset 1.2 it adds 11.2. Dancer 2's offset range of -2 to 1 makes it score lower on
        // average.
        mDancer1Score += pScore + tRandom > 0 ? pScore + tRandom : 0;
        mDancer1ScoreLabel.text = mDancer1Score.ToString();
        tRandom = UnityEngine.Random.Range(-2f,1f);
        mDancer2Score += pScore + tRandom > 0 ? pScore + tRandom : 0;
        mDancer2ScoreLabel.text = mDancer2Score.ToString();
    }

	/// <summary>
	/// 按按钮显示时间显示按钮
	/// </summary>
	private IEnumerator DanceTimeShowButton()
	{
		yield return new WaitForEndOfFrame();

		if (mDanceIndexData == null)
		{
			yield break;
		}

		foreach(TallenorDanceButtonData appData in mDanceIndexData.AppDatas)
		{
			// Only entries whose ShowTime equals the frame count are shown, and each click entry
			// is passed in turn to the one shared button component.
			if (appData.ShowTime == mCurDanceTime)
			{
				if (appData.oneButtonClickDatas != null)
				{
					mDanceClick.SetActive(true);
					foreach(TallenorDanceOneButtonClickData oneBtnClickData in appData.oneButtonClickDatas)
					{
						DanceSceneButtonClick tButton = mDanceClick.GetComponent<DanceSceneButtonClick>();
						tButton.SetButtonPosition(oneBtnClickData);
					}
				}

				if (appData.twoButtonClickDatas != null)
				{
					mDanceDoubleClick.SetActive(true);
					foreach(TallenorDanceTwoButtonClickData twoBtnClickData in appData.twoButtonClickDatas)
					{
						DanceSceneButtonDoubleClick tButton = mDanceDoubleClick.GetComponent<DanceSceneButtonDoubleClick>();
						tButton.setButtonPosition(twoBtnClickData);
					}
				}
			}
		}

		mCurDanceTime++;
	}

	/// <summary>
	/// 索引文件读取完成
	/// </summary>
	/// <param name="pIndexData">P index data.</param>
	void DanceDataDownloadFinished(TallenorDanceButtonIndexData pIndexData)
	{
		// A null or empty index leaves mDanceIndexData null, so the per-frame coroutine keeps
		// exiting early and no buttons appear.
		if (pIndexData == null)
		{
            Debug.LogWarning(this.GetType() + "->DanceDataDownloadFinished: index data download failed.");
			return;
		}

		if (pIndexData.AppDatas == null || pIndexData.AppDatas.Length <= 0)
		{
            Debug.LogWarning(this.GetType() + "->DanceDataDownloadFinished: can NOT get app datas.");
			return;
		}

        mDanceIndexData = pIndexData;
	}
}
