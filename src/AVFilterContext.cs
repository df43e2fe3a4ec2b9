namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// An instance of a filter in a graph. Only passed by reference to native calls.
    /// </summary>
    public struct AVFilterContext
    {
    }
}
