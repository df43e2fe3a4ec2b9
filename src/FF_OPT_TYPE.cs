namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// The older names of the option types; FLAGS is 0, as AV_OPT_TYPE_FLAGS.
    /// </summary>
    public enum FF_OPT_TYPE
    {
        FF_OPT_TYPE_FLAGS = 0,
    }
}
