namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A device capabilities query. Only passed by reference to native callbacks.
    /// </summary>
    public struct AVDeviceCapabilitiesQuery
    {
    }
}
