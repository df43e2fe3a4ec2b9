namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Constants of libavformat's I/O.
    /// </summary>
    public static class StaticField
    {
        public const int AVIO_FLAG_WRITE = 2;
    }
}
