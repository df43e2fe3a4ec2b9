/*
 * Mirrors a native muxer descriptor for marshalling: names, default codec IDs and flags come
 * first, then one function pointer slot per write or device operation, each typed by a nested
 * cdecl delegate. Unlike the input-side callbacks, most of these take the format context by ref.
 * Field order is the native layout, so adding, removing or moving a field shifts every later
 * offset.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVOutputFormat
    {
        #region Callbacks

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WriteHeaderCallback(ref AVFormatContext s);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WritePacketCallback(ref AVFormatContext s, ref AVPacket pkt);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WriteTrailerCallback(ref AVFormatContext s);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int InterleavePacketCallback(ref AVFormatContext s, ref AVPacket out1, ref AVPacket in1, int flush);

        /// <summary>
        /// The only callback without a context; it answers for a codec ID and a compliance level.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int QueryCodecCallback(AVCodecID id, int std_compliance);

        /// <summary>
        /// Returns nothing; dts and wall arrive as raw pointers, so any values behind them go
        /// through Marshal.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void GetOutputTimestampCallback(ref AVFormatContext s, int stream, IntPtr dts, IntPtr wall);

        /// <summary>
        /// data is a raw address, and data_size is its separate unsigned length.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ControlMessageCallback(ref AVFormatContext s, int type, IntPtr data, uint data_size);

        /// <summary>
        /// <para>Write an uncoded AVFrame.</para>
        /// </summary>
        /// <param name="frame">the frame to write; NULL to flush data which is buffered internally</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WriteUncodedFrameCallback(ref AVFormatContext s, int stream_index, IntPtr frame, uint flags);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetDeviceListCallback(ref AVFormatContext s, ref AVDeviceInfoList device_list);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int CreateDeviceCapabilitiesCallback(ref AVFormatContext s, ref AVDeviceCapabilitiesQuery caps);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int FreeDeviceCapabilitiesCallback(ref AVFormatContext s, ref AVDeviceCapabilitiesQuery caps);

        #endregion Callbacks

        public IntPtr name;
        public IntPtr long_name;
        public IntPtr mime_type;
        public IntPtr extensions;
        /// <summary>
        /// Codec IDs are marshalled as their enum's underlying type, which must match the native
        /// field width.
        /// </summary>
        public AVCodecID audio_codec;
        public AVCodecID video_codec;
        public AVCodecID subtitle_codec;
        public int flags;
        public IntPtr codec_tag;
        public IntPtr priv_class;
        /// <summary>
        /// A raw address; reaching whatever it points to takes another marshal call.
        /// </summary>
        public IntPtr next;
        public int priv_data_size;

        /// <summary>
        /// A null native pointer yields a null delegate, so check before invoking; a managed
        /// delegate stored here must stay referenced for as long as native code may call it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public WriteHeaderCallback write_header;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public WritePacketCallback write_packet;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public WriteTrailerCallback write_trailer;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public InterleavePacketCallback interleave_packet;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public QueryCodecCallback query_codec;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public GetOutputTimestampCallback get_output_timestamp;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ControlMessageCallback control_message;

        /// <summary>
        /// frame is an IntPtr rather than a ref so that a null pointer can be passed.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public WriteUncodedFrameCallback write_uncoded_frame;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public GetDeviceListCallback get_device_list;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public CreateDeviceCapabilitiesCallback create_device_capabilities;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public FreeDeviceCapabilitiesCallback free_device_capabilities;
    }
}
