/*
 * Lets the player paint makeup onto a skinned model through a single persistent controller.
 * SetMakeupTarget must run first: it adds a MeshCollider to the model and creates the paint kit.
 * SetMakeupData then loads a step's layer, brush, mask and pattern into the kit.
 * ProcessMakeupUpdate casts a ray from a screen point onto the collider each frame and paints at
 * the hit texture coordinate.
 */
using UnityEngine;
using TallenorCommon.MakeupSalon;

/// <summary>
/// Game makeup controller.
/// </summary>
public class GameMakeupController : MonoBehaviour
	{
	private TallenorMakeupPaintKit mMakeupKit;
	private MakeupStepData mCurrMakeupStepData;
	private Transform mMakeupTarget;
	private MeshCollider mMeshCollider;
	private GameData mData;
	

	private static GameMakeupController mSharedController = null;

	public static GameMakeupController SharedController
		{
		get
			{
			return mSharedController;
			}
		}
	
	/// <summary>
	/// Destroy(this) removes only the duplicate component. The first instance survives scene loads.
	/// </summary>
	private void Awake ()
		{
		// singleton pattern
		if (mSharedController != null)
			{
			GameObject.Destroy (this);
			return;
			}
		GameObject.DontDestroyOnLoad (this);
		mSharedController = this;
		}
	
	private void Start ()
		{
		mData = GameData.SharedData;
		}
	
	private void Update ()
		{
		}
	
	/// <summary>
	/// Requires SetMakeupTarget to have run, since it destroys the collider that method added.
	/// </summary>
	public void Clean ()
		{
		mMakeupKit = null;
		
		CleanAssets ();
		
		mMeshCollider.sharedMesh = null;
		GameObject.Destroy (mMeshCollider);
		mMeshCollider = null;
		
		mMakeupTarget = null;
		mCurrMakeupStepData = null;
		}
	
	public void CleanAssets ()
		{
		}
	
	/// <summary>
	/// Sets the makeup target (model).
	/// </summary>
	/// <param name="pTarget">Model transform.</param>
	public void SetMakeupTarget (Transform pTarget)
	{
		if (pTarget == null)
			return;
		
		mMakeupTarget = pTarget;
		SkinnedMeshRenderer tSkinnedMesh = mMakeupTarget.GetComponent<SkinnedMeshRenderer> ();
		
		// The first target stores its texture in GameData, and every later target is given that
		// stored texture.
		if(mData.mMakeupTexture == null)
		{
			mData.mMakeupTexture = new Texture();
			mData.mMakeupTexture = tSkinnedMesh.material.mainTexture;
		}
		else
		{
			tSkinnedMesh.material.mainTexture = mData.mMakeupTexture;
		}
		
		// The MeshCollider makes raycast hits report texture coordinates for painting.
		mMeshCollider = mMakeupTarget.gameObject.AddComponent<MeshCollider> ();
		SkinnedMeshRenderer tSkinnedMeshRenderer = mMakeupTarget.GetComponent<SkinnedMeshRenderer> ();
		mMeshCollider.sharedMesh = tSkinnedMeshRenderer.sharedMesh;

		mMakeupKit = new TallenorMakeupPaintKit (mMakeupTarget.gameObject, null);
		mCurrMakeupStepData = new MakeupStepData ();
		}
	
	
	public void ClearMakeupData ()
		{
		CleanAssets ();
		mCurrMakeupStepData = null;
		}
	
	public void SetMakeupData (MakeupStepData pData)
		{
		// Needs SetMakeupTarget first, because mMakeupKit is created there.
		ClearMakeupData ();
		mCurrMakeupStepData = pData;
		
		mMakeupKit.SetCurrentCanvasLayer (mCurrMakeupStepData.layerId);
		mMakeupKit.CurrentBrush = new TallenorMakeupBrush (mCurrMakeupStepData.brushMask);
		// Brush size is about an eighth of the mask width: a width of 63 gives (64/2)/4 = 8.
		mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth + 1) / 2 / 4;
		mMakeupKit.CurrentPaintMask = new TallenorMakeupMask (mCurrMakeupStepData.canvasMask);
		mMakeupKit.CurrentPattern = new TallenorMakeupPattern (mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
		}
	
	public void UpdateBrushSize (float pSize)
		{
		mMakeupKit.CurrentBrush.Size = pSize;
		}

	
	public TallenorMakeupPaintKit MakeupKit
	{
		get
			{
				return mMakeupKit;
			}
	}
	
	
	public void ProcessMakeupStart ()
		{
			
		}
	
	public void ProcessMakeupUpdate (Vector3 pPropPoint)
		{
		// Nothing is painted until SetMakeupData supplies a step; ClearMakeupData stops painting
		// again.
		if (mCurrMakeupStepData == null)
			return;

		var ray = Camera.main.ScreenPointToRay(pPropPoint);
		MeshCollider meshCollider = mMakeupTarget.GetComponent<MeshCollider>();
		RaycastHit hit;
		// A miss ends the current stroke, so moving off the model stops the paint.
		if (meshCollider.Raycast(ray, out hit, float.PositiveInfinity))
			mMakeupKit.Paint(hit.textureCoord);
		else
			mMakeupKit.PaintEnd ();
		}
	
	public void ProcessMakeupEnd ()
		{
		mMakeupKit.PaintEnd ();
		}
	
	public void ResetCurrentStepType ()
		{
		mMakeupKit.ResetCurrentLayer ();
		}	
	
	public void SetCurrentCanvasLayerId (int pId)
		{
		mMakeupKit.SetCurrentCanvasLayer (pId);
		}

	
	public void ResetAll ()
		{
		mMakeupKit.Reset ();
		}
	
	}
