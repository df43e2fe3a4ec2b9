namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Audio sample formats, numbered as libavutil numbers them.
    /// </summary>
    public enum AVSampleFormat
    {
    }
}
