namespace TallenorCommon.EmbeddedAdvertising
{
    /// <summary>A dance chart: its prompts in order of ShowTime.</summary>
    public class TallenorDanceButtonIndexData
    {
        public TallenorDanceButtonData[] AppDatas;
    }
}
