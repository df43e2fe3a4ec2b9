namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Decoded audio or video data. Only passed by reference to native calls, so no member is read here.
    /// </summary>
    public struct AVFrame
    {
    }
}
