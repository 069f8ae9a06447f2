using UnityEngine;

namespace TallenorCommon.MakeupSalon
{
    /// <summary>Where paint may land: the alpha of a texture laid over the whole canvas.</summary>
    public class TallenorMakeupMask
    {
        private Texture2D mMask;

        public TallenorMakeupMask(Texture2D pMask)
        {
            mMask = pMask;
        }

        internal float AlphaAt(float pU, float pV)
        {
            return mMask.GetPixelBilinear(pU, pV).a;
        }
    }
}
