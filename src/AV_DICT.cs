namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Flags of the av_dict_* calls, combined bitwise.
    /// </summary>
    public enum AV_DICT
    {
        AV_DICT_MATCH_CASE = 1,

        AV_DICT_IGNORE_SUFFIX = 2,

        AV_DICT_APPEND = 32,
    }
}
