namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A link between two filters. Only passed by reference to native calls.
    /// </summary>
    public struct AVFilterLink
    {
    }
}
