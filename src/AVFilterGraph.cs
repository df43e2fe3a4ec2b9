namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A filter graph. Only passed by reference to native calls.
    /// </summary>
    public struct AVFilterGraph
    {
    }
}
