/*
 * Holds which face slot a button stands for, and swaps its background texture between the selected
 * and unselected images whenever Selected is set.
 */
using UnityEngine;

/// <summary>
/// 选择第几个脸的按钮管理类
/// </summary>
public class SelectFaceButton : MonoBehaviour
{
    /// <summary>
    /// 选择第几张脸
    /// </summary>
    public GamePlayerTypes gameSelectFaceType;
    public Texture2D unSelectBgTexture;
    public Texture2D selectBgTexture;
    public UITexture bgUiTexture;
    private bool mSelected;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// The flag is always stored, but the texture swap is skipped when bgUiTexture is null.
    /// </summary>
    public bool Selected 
    {
        get
        {
            return mSelected;
        }
        set
        {
            mSelected = value;

            if ( bgUiTexture != null )
            {
                bgUiTexture.mainTexture = mSelected ? selectBgTexture : unSelectBgTexture;
            }
        }
    }
}
