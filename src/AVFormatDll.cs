using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Bindings to the libavformat calls that the library makes, in avformat-56.dll.
    /// </summary>
    public static class AVFormatDll
    {
        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void av_register_all();

        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avformat_network_init();

        /// <summary>
        /// Adds a stream to a muxer context; returns the new AVStream, or IntPtr.Zero.
        /// </summary>
        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avformat_new_stream(ref AVFormatContext s, IntPtr c);

        /// <summary>
        /// 1 when the stream st of s matches the stream specifier spec (such as "v" or "a:0"), 0
        /// when it doesn't, a negative AVERROR code when spec is invalid.
        /// </summary>
        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avformat_match_stream_specifier(ref AVFormatContext s, IntPtr st, [MarshalAs(UnmanagedType.LPUTF8Str)] string spec);

        /// <summary>
        /// url is the file name as a C string of UTF-8 bytes. A negative return is an AVERROR code.
        /// </summary>
        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avio_open2(ref IntPtr s, byte[] url, int flags, ref AVIOInterruptCB int_cb, IntPtr options);

        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avio_write(IntPtr s, IntPtr buf, int size);

        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avio_flush(IntPtr s);

        [DllImport("avformat-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avio_close(IntPtr s);
    }
}
