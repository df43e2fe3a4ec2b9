namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Colour ranges, numbered as libavutil numbers them.
    /// </summary>
    public enum AVColorRange
    {
    }
}
