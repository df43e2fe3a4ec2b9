namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// An exact value val + num / den, held by value in AVStream.
    /// </summary>
    public struct AVFrac
    {
        public long val;

        public long num;

        public long den;
    }
}
