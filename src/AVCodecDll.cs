using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Bindings to the libavcodec calls that the library makes, in avcodec-56.dll.
    /// </summary>
    public static class AVCodecDll
    {
        [DllImport("avcodec-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avcodec_register_all();

        /// <summary>
        /// Options the codec takes are removed from the dictionary; the others stay in it.
        /// </summary>
        [DllImport("avcodec-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avcodec_open2(IntPtr avctx, IntPtr codec, ref IntPtr options);
    }
}
