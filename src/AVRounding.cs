using System.Linq;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Values 0 to 3 and 5 are modes, and 4 is not used. PASS_MINMAX is a separate bit that is
    /// OR-ed onto a mode.
    /// </summary>
    public enum AVRounding
    {
        AV_ROUND_ZERO, // < Round toward zero.
        AV_ROUND_INF, // < Round away from zero.
        AV_ROUND_DOWN, // < Round toward -infinity.
        AV_ROUND_UP, // < Round toward +infinity.
        AV_ROUND_NEAR_INF = 5, // < Round to nearest and halfway cases away from zero.
        /// <summary>
        /// <para>Flag telling rescaling functions to pass INT64_MIN/MAX through unchanged, avoiding special cases for AV_NOPTS_VALUE.</para>
        /// <para>Unlike other values of the enumeration AVRounding, this value is a</para>
        /// <para>bitmask value. For example, as documented, it can be used in</para>
        /// <para>combination with AV_ROUND_UP / AV_ROUND_DOWN etc., to get</para>
        /// <para>"round toward +infinity" / "round toward -infinity" effect.</para>
        /// </summary>
        AV_ROUND_PASS_MINMAX = 8192,
    }
}
