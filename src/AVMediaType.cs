namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Media types, numbered as libavutil numbers them.
    /// </summary>
    public enum AVMediaType
    {
        AVMEDIA_TYPE_ATTACHMENT = 4,
    }
}
