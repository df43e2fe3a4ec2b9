/*
 * A fraction num/den as two 32-bit ints; code dividing must handle a den of zero.
 */
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    [StructLayout(LayoutKind.Sequential)]
    public struct AVRational
    {
        [MarshalAs(UnmanagedType.I4)]
        public int num;

        [MarshalAs(UnmanagedType.I4)]
        public int den;
    }
}
