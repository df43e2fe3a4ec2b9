/*
 * Mirrors a native demuxer descriptor for marshalling: data fields come first, then one function
 * pointer slot per read operation, each typed by a nested cdecl delegate. The FunctionPtr fields
 * turn native addresses into delegates when the struct is read, and turn delegates back into
 * addresses when it is written. Field order is the native layout, so adding, removing or moving a
 * field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVInputFormat
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadProbeCallback(IntPtr pbd);

        /// <summary>
        /// The context arrives as a raw IntPtr, not a marshalled struct, in this and every later
        /// callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadHeaderCallback([In] IntPtr afc);

        /// <summary>
        /// The packet is passed by reference, so the callback fills the caller's AVPacket in place.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadPacketCallback([In] IntPtr afc, ref AVPacket pkt);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadCloseCallback([In] IntPtr afc);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadSeekCallback([In] IntPtr afc, [In] int stream_index, [In] long timestamp, [In] int flags);

        /// <summary>
        /// Returns a 64-bit timestamp; pos is a raw pointer, so anything behind it must be read or
        /// written through Marshal.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long ReadTimestampCallback([In] IntPtr s, [In] int stream_index, [In] IntPtr pos, [In] long pos_limit);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadPlayCallback([In] IntPtr s);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadPauseCallback([In] IntPtr s);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ReadSeek2Callback([In] IntPtr s, [In] int stream_index, [In] long min_ts, [In] long ts, [In] long max_ts, [In] int flags);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetDeviceListCallback([In] IntPtr s, [In] IntPtr device_list);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int CreateDeviceCapabilitiesCallback([In] IntPtr s, [In] IntPtr caps);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int FreeDeviceCapabilitiesCallback([In] IntPtr s, [In] IntPtr caps);

        /// <summary>
        /// String fields here are raw native pointers; read them with Marshal.PtrToStringAnsi,
        /// since no string marshalling is declared.
        /// </summary>
        public IntPtr name;
        public IntPtr long_name;
        public int flags;
        public IntPtr extensions;
        public IntPtr codec_tag;
        public IntPtr priv_class;
        public IntPtr mime_type;
        /// <summary>
        /// A raw address; reaching whatever it points to takes another marshal call.
        /// </summary>
        public IntPtr next;
        public int raw_codec_id;
        public int priv_data_size;

        /// <summary>
        /// A null native pointer yields a null delegate, so check before invoking; a managed
        /// delegate stored here must stay referenced for as long as native code may call it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadProbeCallback read_probe;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadHeaderCallback read_header;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadPacketCallback read_packet;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadCloseCallback read_close;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadSeekCallback read_seek;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadTimestampCallback read_timestamp;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadPlayCallback read_play;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadPauseCallback read_pause;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public ReadSeek2Callback read_seek2;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public GetDeviceListCallback get_device_list;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public CreateDeviceCapabilitiesCallback create_device_capabilities;

        [MarshalAs(UnmanagedType.FunctionPtr)]
        public FreeDeviceCapabilitiesCallback free_device_capabilities;
    }
}
