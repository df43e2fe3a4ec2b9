namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Negative error codes: the errno values that FFmpeg returns negated.
    /// </summary>
    public static class AVERROR
    {
        public const int ENOMEM = -12;

        public const int EINVAL = -22;
    }
}
