namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Media types, numbered as libavutil numbers them.
    /// </summary>
    public enum AVMediaType
    {
        AVMEDIA_TYPE_VIDEO = 0,

        AVMEDIA_TYPE_AUDIO = 1,

        AVMEDIA_TYPE_ATTACHMENT = 4,
    }
}
