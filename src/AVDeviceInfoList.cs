namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A list of devices. Only passed by reference to native callbacks.
    /// </summary>
    public struct AVDeviceInfoList
    {
    }
}
