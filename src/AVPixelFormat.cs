namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Pixel formats, numbered as libavutil numbers them.
    /// </summary>
    public enum AVPixelFormat
    {
        AV_PIX_FMT_BGRA = 28,
    }
}
