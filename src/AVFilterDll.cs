/*
 * Declares C# entry points into the native FFmpeg libavfilter library, plus copies of its numeric
 * flag constants. Callers use them in order: allocate a graph, look up filters by name, create
 * source and sink filter contexts in it, parse a filter description between them, then configure
 * the graph. After that, frames go into the buffer source and filtered frames come out of the
 * buffer sink, and the graph and in/out lists are freed at the end. Many functions have several
 * overloads that differ only in taking a native IntPtr or a ref to a managed struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Holds only constants and extern declarations. All state lives in native objects the caller
    /// tracks through the returned IntPtr handles.
    /// </summary>
    public class AVFilterDll
    {
        /// <summary>
        /// Each AV_PERM value is a separate bit, so permissions combine with OR; for example READ |
        /// WRITE gives 0x03.
        /// </summary>
        public const int AV_PERM_READ = 0x01;
        public const int AV_PERM_WRITE = 0x02;
        public const int AV_PERM_PRESERVE = 0x04;
        public const int AV_PERM_REUSE = 0x08;
        public const int AV_PERM_REUSE2 = 0x10;
        public const int AV_PERM_NEG_LINESIZES = 0x20;
        public const int AV_PERM_ALIGN = 0x40;
        /// <summary>
        /// Byte alignment value, kept as a plain number rather than a bit flag.
        /// </summary>
        public const int AVFILTER_ALIGN = 16;
        /// <summary>
        /// Flags for avfilter_process_command. ONE ends processing once one filter has handled the
        /// command, and FAST limits it to commands that can be executed quickly.
        /// </summary>
        public const int AVFILTER_CMD_FLAG_ONE = 1;
        public const int AVFILTER_CMD_FLAG_FAST = 2;
        /// <summary>
        /// Capability bits a filter reports. Test one with AND against the filter's flags rather
        /// than with equality.
        /// </summary>
        public const int AVFILTER_FLAG_DYNAMIC_INPUTS = (1 << 0);
        public const int AVFILTER_FLAG_DYNAMIC_OUTPUTS = (1 << 1);
        public const int AVFILTER_FLAG_SLICE_THREADS = (1 << 2);
        public const int AVFILTER_FLAG_SUPPORT_TIMELINE_GENERIC = (1 << 16);
        public const int AVFILTER_FLAG_SUPPORT_TIMELINE_INTERNAL = (1 << 17);
        /// <summary>
        /// Combines both timeline bits: (1 &lt;&lt; 16) | (1 &lt;&lt; 17) = 0x30000, or 196608. An
        /// AND test against this constant is non-zero when either bit is set.
        /// </summary>
        public const int AVFILTER_FLAG_SUPPORT_TIMELINE = (AVFILTER_FLAG_SUPPORT_TIMELINE_GENERIC | AVFILTER_FLAG_SUPPORT_TIMELINE_INTERNAL);
        public const int AVFILTER_THREAD_SLICE = (1 << 0);
        /// <summary>
        /// Flags for av_buffersink_get_frame_flags. PEEK returns a frame without taking it out of
        /// the sink. NO_REQUEST returns only frames already buffered and does not pull more from
        /// upstream. Together they equal 3.
        /// </summary>
        public const int AV_BUFFERSINK_FLAG_PEEK = 1;
        public const int AV_BUFFERSINK_FLAG_NO_REQUEST = 2;

        /// <summary>
        /// Frees the graph and all filters in it. The handle is passed by ref so the native side
        /// can write back the cleared pointer, and the caller's variable must not be used
        /// afterwards.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_graph_free(
                    ref IntPtr graph);

        /// <summary>
        /// Sends a runtime command to one filter. res must point to a caller-owned buffer of
        /// res_len bytes for any reply text. The result is negative on failure.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_process_command(ref AVFilterContext filter, [MarshalAs(UnmanagedType.LPStr)] string cmd, [MarshalAs(UnmanagedType.LPStr)] string arg, IntPtr res, int res_len, int flags);

        /// <summary>
        /// Registers the built-in filters so that later name lookups through avfilter_get_by_name
        /// can find them.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_register_all();


        /// <summary>
        /// Returns the channel count carried by an audio link.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_link_get_channels(ref AVFilterLink link);

        /// <summary>
        /// Asks the graph for a frame on its oldest sink link. A negative result signals an error
        /// or end of stream.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_request_oldest(IntPtr graph);

        /// <summary>
        /// Same call as the IntPtr overload, for callers that hold the graph as a managed struct.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_request_oldest(ref AVFilterGraph graph);


        /// <summary>
        /// Returns a new empty graph handle, which must be released with avfilter_graph_free.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_graph_alloc();

        /// <summary>
        /// Removes a filter from its graph and frees it.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_free(IntPtr filter);

        /// <summary>
        /// Returns a pointer to a native string owned by the library. Read it with Marshal rather
        /// than freeing it.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_pad_get_name(IntPtr pads, int pad_idx);

        /// <summary>
        /// Frees a whole in/out list, such as those returned by parsing, and clears the caller's
        /// pointer through ref.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_inout_free(ref IntPtr inout);

        /// <summary>
        /// Reports whether the pad at pad_idx carries audio, video or another media type.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static AVMediaType avfilter_pad_get_type(IntPtr pads, int pad_idx);

        /// <summary>
        /// Creates a filter instance from a filter handle (see avfilter_get_by_name), initialises
        /// it with args and adds it to the graph. On success the new context pointer is written
        /// into filt_ctx. A negative return is an FFmpeg error code, and filt_ctx must then not be
        /// used.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_create_filter(ref IntPtr filt_ctx, IntPtr filt, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string args, IntPtr opaque, IntPtr graph_ctx); 

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_create_filter(ref IntPtr filt_ctx, IntPtr filt, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string name, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string args, IntPtr opaque, ref AVFilterGraph graph_ctx); 

        /// <summary>
        /// Looks up a filter definition by name. The result is IntPtr.Zero when no registered
        /// filter has that name, so check it before passing it to create_filter.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_get_by_name([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string name);
        /// <summary>
        /// Controls whether configuring the graph may insert conversion filters automatically
        /// between formats.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_graph_set_auto_convert(ref AVFilterGraph graph, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avfilter_graph_set_auto_convert(IntPtr graph, int flags);

        /// <summary>
        /// First half of a two-step creation. It allocates the context in the graph without
        /// initialising it, and avfilter_init_str or avfilter_init_dict must follow.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_graph_alloc_filter(IntPtr graph, IntPtr filter, [MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// With no MarshalAs and no CharSet, name goes through the default ANSI string marshaling,
        /// unlike the filter-name overloads that use the custom marshaler.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_graph_get_filter(IntPtr graph, string name);

        /// <summary>
        /// Initialises a context from avfilter_graph_alloc_filter using an options string.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_init_str(IntPtr ctx, [MarshalAs(UnmanagedType.LPStr)]string args);

        /// <summary>
        /// Allocates one in/out list entry, which the caller fills in before passing it to parsing.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static IntPtr avfilter_inout_alloc();

        /// <summary>
        /// Parses a filter description into the graph. inputs and outputs are passed by ref because
        /// the native side reads the caller's open endpoints from them and writes back the ones
        /// left unlinked. The caller frees those with avfilter_inout_free.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_parse_ptr(IntPtr graph, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string filters, ref IntPtr inputs, ref IntPtr outputs, IntPtr log_ctx);

        /// <summary>
        /// Byte-array overload for text already encoded by the caller. The native side reads it as
        /// a C string, so the array must end with a zero byte.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_parse_ptr(IntPtr graph, [MarshalAs(UnmanagedType.LPArray)] byte[] filters, ref IntPtr inputs, ref IntPtr outputs, IntPtr log_ctx);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_parse_ptr(ref AVFilterGraph graph, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler")] string filters, ref IntPtr inputs, ref IntPtr outputs, IntPtr log_ctx);

        /// <summary>
        /// Unlike parse_ptr, inputs and outputs are only written, hence out. The filters array
        /// needs a trailing zero byte for the same reason as above.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_parse2(IntPtr graph, [MarshalAs(UnmanagedType.LPArray)] byte[] filters, out IntPtr inputs, out IntPtr outputs);

        /// <summary>
        /// options is passed by ref because the native side consumes recognised entries from the
        /// dictionary and may replace its pointer. Entries still in it afterwards were not used.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_init_dict(IntPtr ctx, ref IntPtr options);

        /// <summary>
        /// Reads the frame rate of the stream reaching this sink. It is meaningful only after the
        /// graph has been configured.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static AVRational av_buffersink_get_frame_rate(ref AVFilterContext ctx);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static AVRational av_buffersink_get_frame_rate(IntPtr ctx);

        /// <summary>
        /// For audio sinks, makes returned frames carry exactly frame_size samples, except possibly
        /// the last one.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void av_buffersink_set_frame_size(ref AVFilterContext ctx, uint frame_size);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void av_buffersink_set_frame_size(IntPtr ctx, uint frame_size);

        /// <summary>
        /// Pulls a filtered frame from a sink, with behaviour chosen by the AV_BUFFERSINK_FLAG
        /// values. A negative result means no frame was returned, either because none is ready yet
        /// or because the stream has ended.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersink_get_frame_flags(ref AVFilterContext ctx, ref AVFrame frame, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersink_get_frame_flags(IntPtr ctx, ref AVFrame frame, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersink_get_frame_flags(IntPtr ctx, IntPtr frame, int flags);

        /// <summary>
        /// Checks links and negotiates formats across the whole graph. It must succeed before
        /// frames are pushed or pulled.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_config(IntPtr graphctx, IntPtr log_ctx);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_graph_config(ref AVFilterGraph graphctx, IntPtr log_ctx);

        /// <summary>
        /// Connects output pad srcpad of src to input pad dstpad of dst. Both indexes are
        /// zero-based.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int avfilter_link(IntPtr src, uint srcpad, IntPtr dst, uint dstpad);

        /// <summary>
        /// Equivalent to get_frame_flags with flags 0. The frame must be allocated by the caller
        /// and receives new data on success.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersink_get_frame(IntPtr ctx, IntPtr frame);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersink_get_frame(IntPtr ctx, ref AVFrame frame);

        /// <summary>
        /// Older entry point that feeds a buffer reference instead of a frame into a source.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_ref(IntPtr buffer_src, IntPtr picref, int flags);


        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_ref(ref AVFilterContext buffer_src, IntPtr picref, int flags);

        /// <summary>
        /// Counts how often the source was asked for data it did not have. A caller feeding several
        /// sources can use this to choose which one to feed next.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static uint av_buffersrc_get_nb_failed_requests(IntPtr buffer_src);
        
        /// <summary>
        /// Pushes a frame into a buffer source with extra flags. The graph must already be
        /// configured.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame_flags(IntPtr buffer_src, ref AVFrame frame, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame_flags(IntPtr buffer_src, IntPtr frame, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame_flags(ref AVFilterContext buffer_src, IntPtr frame, int flags);

        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame_flags(ref AVFilterContext buffer_src,ref AVFrame frame, int flags);


        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static uint av_buffersrc_get_nb_failed_requests(ref AVFilterContext buffer_src);


        /// <summary>
        /// Pushes a frame into a buffer source and takes over the frame's data references. Passing
        /// IntPtr.Zero to the IntPtr overload signals end of stream on that source.
        /// </summary>
        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame(IntPtr ctx, ref AVFrame frame);


        [DllImport("avfilter-5.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int av_buffersrc_add_frame(IntPtr ctx, IntPtr frame);
    }
}
