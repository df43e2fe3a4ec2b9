namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A reference to a data buffer. Only passed by reference to native calls.
    /// </summary>
    public struct AVBufferRef
    {
    }
}
