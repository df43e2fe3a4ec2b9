namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// One component of a pixel format descriptor. No member is read here.
    /// </summary>
    public struct AVComponentDescriptor
    {
    }
}
