using UnityEngine;

namespace TallenorCommon.MakeupSalon
{
    /// <summary>A brush: the alpha of its mask texture, stretched over a square of Size canvas texels.</summary>
    public class TallenorMakeupBrush
    {
        private Texture2D mMask;

        public TallenorMakeupBrush(Texture2D pMask)
        {
            mMask = pMask;
            Size = pMask.width;
        }

        public int MaskWidth {
            get { return mMask.width; }
        }

        /// <summary>Side of the stamp in canvas texels.</summary>
        public float Size { get; set; }

        /// <summary>The brush strength at a point of its square, both coordinates from 0 to 1.</summary>
        internal float AlphaAt(float pU, float pV)
        {
            return mMask.GetPixelBilinear(pU, pV).a;
        }
    }
}
