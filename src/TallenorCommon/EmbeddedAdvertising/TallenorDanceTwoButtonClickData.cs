namespace TallenorCommon.EmbeddedAdvertising
{
    /// <summary>A pair of buttons hit together, at local positions under the dance scene's button root.</summary>
    public class TallenorDanceTwoButtonClickData
    {
        public float Button1PosX;
        public float Button1PosY;
        public float Button2PosX;
        public float Button2PosY;
    }
}
