namespace TallenorCommon.EmbeddedAdvertising
{
    /// <summary>A single button, at a local position under the dance scene's button root.</summary>
    public class TallenorDanceOneButtonClickData
    {
        public float ButtonPosX;
        public float ButtonPosY;
    }
}
