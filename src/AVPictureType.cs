namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Picture types, numbered as libavutil numbers them.
    /// </summary>
    public enum AVPictureType
    {
    }
}
