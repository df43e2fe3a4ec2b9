/*
 * Subtitle kinds numbered 0 to 3, NONE first, matching native values.
 */
namespace SyvaVo.Media.FFMpeg
{
    public enum AVSubtitleType
    {
        SUBTITLE_NONE,
        SUBTITLE_BITMAP,
        SUBTITLE_TEXT,
        SUBTITLE_ASS,
    }
}
