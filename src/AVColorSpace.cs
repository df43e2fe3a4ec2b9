namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// YUV colour spaces, numbered as libavutil numbers them.
    /// </summary>
    public enum AVColorSpace
    {
    }
}
