/*
 * Distinct bit flags 1, 2, 4 and 8; for example, NO_COPY with PUSH is 6.
 */
namespace SyvaVo.Media.FFMpeg
{
    public enum AV_BUFFERSRC_FLAG
    {
        AV_BUFFERSRC_FLAG_NO_CHECK_FORMAT = 1,

        AV_BUFFERSRC_FLAG_NO_COPY = 2,

        AV_BUFFERSRC_FLAG_PUSH = 4,

        AV_BUFFERSRC_FLAG_KEEP_REF = 8,
    }
}
