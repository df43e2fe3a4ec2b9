/*
 * Four lock operations numbered 0 to 3, matching the native order.
 */
namespace SyvaVo.Media.FFMpeg
{
    public enum AVLockOp
    {
        AV_LOCK_CREATE,
        AV_LOCK_OBTAIN,
        AV_LOCK_RELEASE,
        AV_LOCK_DESTROY
    }
}
