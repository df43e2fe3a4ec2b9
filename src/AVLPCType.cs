/*
 * Numbers LPC methods; DEFAULT is -1, and NB equals the count NONE through CHOLESKY.
 */
namespace SyvaVo.Media.FFMpeg
{
    public enum AVLPCType
    {
        AV_LPC_TYPE_DEFAULT = -1,
        AV_LPC_TYPE_NONE = 0,
        AV_LPC_TYPE_FIXED = 1,
        AV_LPC_TYPE_LEVINSON = 2,
        AV_LPC_TYPE_CHOLESKY = 3,
        AV_LPC_TYPE_NB = 4
    }
}
