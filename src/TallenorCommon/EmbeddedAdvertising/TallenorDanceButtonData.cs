namespace TallenorCommon.EmbeddedAdvertising
{
    /// <summary>One prompt of a dance chart: the buttons to hit at ShowTime seconds into the dance.</summary>
    public class TallenorDanceButtonData
    {
        public float ShowTime;
        public TallenorDanceOneButtonClickData[] oneButtonClickDatas;
        public TallenorDanceTwoButtonClickData[] twoButtonClickDatas;
    }
}
