using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Bindings to the libswscale calls that the library makes, in swscale-3.dll.
    /// </summary>
    public static class SwsCale
    {
        public const int SWS_BICUBIC = 4;

        /// <summary>
        /// A scaler context from srcW x srcH in srcFormat to dstW x dstH in dstFormat, or
        /// IntPtr.Zero; freed with sws_freeContext.
        /// </summary>
        [DllImport("swscale-3.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr sws_getContext(int srcW, int srcH, AVPixelFormat srcFormat, int dstW, int dstH, AVPixelFormat dstFormat, int flags, IntPtr srcFilter, IntPtr dstFilter, IntPtr param);

        [DllImport("swscale-3.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void sws_freeContext(IntPtr swsContext);
    }
}
