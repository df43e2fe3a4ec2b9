namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Types of an AVOption, numbered as libavutil numbers them.
    /// </summary>
    public enum AVOptionType
    {
    }
}
