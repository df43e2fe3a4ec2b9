/*
 * Gives managed code access to FFmpeg's libavutil in avutil-54.dll and to two entry points in
 * libuseass.dll, through P/Invoke declarations, constants that copy C macros, and small managed
 * versions of inline helpers. Native objects are passed either as IntPtr handles or as managed
 * structs by ref, and each allocator has a matching release call, such as av_frame_alloc with
 * av_frame_free or av_malloc with av_free. Several helpers chain together: av_err2str calls
 * av_make_error_string, which calls av_strerror, and av_opt_set_int_list measures a list with
 * av_int_list_length before handing it to av_opt_set_bin. Delegates passed to native code must
 * stay referenced for as long as native code may call them. The only static state is the NAN and
 * INFINITY fields, which are set once from bit patterns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;


namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Common constant value in ffmpeg's libavutil
    /// </summary>
    public static class AVUtil
    {
        #region Flags

        /// <summary>
        /// Dictionary flags are separate powers of two so they can be combined with bitwise OR in
        /// the flags argument of av_dict_get, av_dict_set, av_dict_set_int and av_dict_copy.
        /// </summary>
        public const int AV_DICT_MATCH_CASE = 1;
        public const int AV_DICT_DONT_STRDUP_KEY = 4;
        public const int AV_DICT_DONT_STRDUP_VAL = 8;
        public const int AV_DICT_DONT_OVERWRITE = 16;
        /// <summary>
        /// Value 2 is not in this group; it is AV_DICT_IGNORE_SUFFIX, declared further down.
        /// </summary>
        public const int AV_DICT_APPEND = 32;

        /// <summary>
        /// Each speaker position owns a single bit of a 64-bit channel mask, so a layout is the OR
        /// of its speakers and its channel count is the number of set bits.
        /// </summary>
        public const UInt64 AV_CH_FRONT_LEFT = 0x00000001;
        public const UInt64 AV_CH_FRONT_RIGHT = 0x00000002;
        public const UInt64 AV_CH_FRONT_CENTER = 0x00000004;
        public const UInt64 AV_CH_LOW_FREQUENCY = 0x00000008;
        public const UInt64 AV_CH_BACK_LEFT = 0x00000010;
        public const UInt64 AV_CH_BACK_RIGHT = 0x00000020;
        public const UInt64 AV_CH_FRONT_LEFT_OF_CENTER = 0x00000040;
        public const UInt64 AV_CH_FRONT_RIGHT_OF_CENTER = 0x00000080;
        public const UInt64 AV_CH_BACK_CENTER = 0x00000100;
        public const UInt64 AV_CH_SIDE_LEFT = 0x00000200;
        public const UInt64 AV_CH_SIDE_RIGHT = 0x00000400;
        public const UInt64 AV_CH_TOP_CENTER = 0x00000800;
        public const UInt64 AV_CH_TOP_FRONT_LEFT = 0x00001000;
        public const UInt64 AV_CH_TOP_FRONT_CENTER = 0x00002000;
        public const UInt64 AV_CH_TOP_FRONT_RIGHT = 0x00004000;
        public const UInt64 AV_CH_TOP_BACK_LEFT = 0x00008000;
        public const UInt64 AV_CH_TOP_BACK_CENTER = 0x00010000;
        public const UInt64 AV_CH_TOP_BACK_RIGHT = 0x00020000;
        public const UInt64 AV_CH_STEREO_LEFT = 0x20000000;  ///< Stereo downmix.
        public const UInt64 AV_CH_STEREO_RIGHT = 0x40000000;  ///< See AV_CH_STEREO_LEFT.
        /// <summary>
        /// From here on the bits are above bit 31, so the literals carry the UL suffix to stay
        /// 64-bit unsigned.
        /// </summary>
        public const UInt64 AV_CH_WIDE_LEFT = 0x0000000080000000UL;
        public const UInt64 AV_CH_WIDE_RIGHT = 0x0000000100000000UL;
        public const UInt64 AV_CH_SURROUND_DIRECT_LEFT = 0x0000000200000000UL;
        public const UInt64 AV_CH_SURROUND_DIRECT_RIGHT = 0x0000000400000000UL;
        public const UInt64 AV_CH_LOW_FREQUENCY_2 = 0x0000000800000000UL;
        /// <summary>
        /// Uses only the top bit, so it never overlaps any speaker bit defined above.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_NATIVE = 0x8000000000000000UL;
        /// <summary>
        /// The layouts below are built from the speaker bits or from smaller layouts; the compiler
        /// folds each expression into a single constant.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_MONO = (AV_CH_FRONT_CENTER);
        public const UInt64 AV_CH_LAYOUT_STEREO = (AV_CH_FRONT_LEFT | AV_CH_FRONT_RIGHT);
        /// <summary>
        /// 2.1 is stereo plus the LFE bit: 0x1 | 0x2 | 0x8 = 0xB, three channels.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_2POINT1 = (AV_CH_LAYOUT_STEREO | AV_CH_LOW_FREQUENCY);
        public const UInt64 AV_CH_LAYOUT_2_1 = (AV_CH_LAYOUT_STEREO | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_SURROUND = (AV_CH_LAYOUT_STEREO | AV_CH_FRONT_CENTER);
        public const UInt64 AV_CH_LAYOUT_3POINT1 = (AV_CH_LAYOUT_SURROUND | AV_CH_LOW_FREQUENCY);
        public const UInt64 AV_CH_LAYOUT_4POINT0 = (AV_CH_LAYOUT_SURROUND | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_4POINT1 = (AV_CH_LAYOUT_4POINT0 | AV_CH_LOW_FREQUENCY);
        /// <summary>
        /// 2_2 uses the side pair while QUAD on the next line uses the back pair; both have four
        /// channels but different masks.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_2_2 = (AV_CH_LAYOUT_STEREO | AV_CH_SIDE_LEFT | AV_CH_SIDE_RIGHT);
        public const UInt64 AV_CH_LAYOUT_QUAD = (AV_CH_LAYOUT_STEREO | AV_CH_BACK_LEFT | AV_CH_BACK_RIGHT);
        public const UInt64 AV_CH_LAYOUT_5POINT0 = (AV_CH_LAYOUT_SURROUND | AV_CH_SIDE_LEFT | AV_CH_SIDE_RIGHT);
        /// <summary>
        /// Traced: SURROUND is 0x1|0x2|0x4 = 0x7, 5POINT0 adds 0x200|0x400 for 0x607, and LFE 0x8
        /// makes 0x60F, which has six set bits.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_5POINT1 = (AV_CH_LAYOUT_5POINT0 | AV_CH_LOW_FREQUENCY);
        /// <summary>
        /// Same channel count as 5POINT0, but uses the back pair (0x10|0x20) instead of the side
        /// pair, giving 0x37.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_5POINT0_BACK = (AV_CH_LAYOUT_SURROUND | AV_CH_BACK_LEFT | AV_CH_BACK_RIGHT);
        public const UInt64 AV_CH_LAYOUT_5POINT1_BACK = (AV_CH_LAYOUT_5POINT0_BACK | AV_CH_LOW_FREQUENCY);
        public const UInt64 AV_CH_LAYOUT_6POINT0 = (AV_CH_LAYOUT_5POINT0 | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_6POINT0_FRONT = (AV_CH_LAYOUT_2_2 | AV_CH_FRONT_LEFT_OF_CENTER | AV_CH_FRONT_RIGHT_OF_CENTER);
        public const UInt64 AV_CH_LAYOUT_HEXAGONAL = (AV_CH_LAYOUT_5POINT0_BACK | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_6POINT1 = (AV_CH_LAYOUT_5POINT1 | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_6POINT1_BACK = (AV_CH_LAYOUT_5POINT1_BACK | AV_CH_BACK_CENTER);
        public const UInt64 AV_CH_LAYOUT_6POINT1_FRONT = (AV_CH_LAYOUT_6POINT0_FRONT | AV_CH_LOW_FREQUENCY);
        public const UInt64 AV_CH_LAYOUT_7POINT0 = (AV_CH_LAYOUT_5POINT0 | AV_CH_BACK_LEFT | AV_CH_BACK_RIGHT);
        public const UInt64 AV_CH_LAYOUT_7POINT0_FRONT = (AV_CH_LAYOUT_5POINT0 | AV_CH_FRONT_LEFT_OF_CENTER | AV_CH_FRONT_RIGHT_OF_CENTER);
        /// <summary>
        /// Extends 5POINT1 (0x60F) with the back pair 0x10|0x20, giving 0x63F and eight channels.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_7POINT1 = (AV_CH_LAYOUT_5POINT1 | AV_CH_BACK_LEFT | AV_CH_BACK_RIGHT);
        public const UInt64 AV_CH_LAYOUT_7POINT1_WIDE = (AV_CH_LAYOUT_5POINT1 | AV_CH_FRONT_LEFT_OF_CENTER | AV_CH_FRONT_RIGHT_OF_CENTER);
        public const UInt64 AV_CH_LAYOUT_7POINT1_WIDE_BACK = (AV_CH_LAYOUT_5POINT1_BACK | AV_CH_FRONT_LEFT_OF_CENTER | AV_CH_FRONT_RIGHT_OF_CENTER);
        public const UInt64 AV_CH_LAYOUT_OCTAGONAL = (AV_CH_LAYOUT_5POINT0 | AV_CH_BACK_LEFT | AV_CH_BACK_CENTER | AV_CH_BACK_RIGHT);
        /// <summary>
        /// Uses only the two stereo-downmix bits, so it shares no bit with any speaker layout
        /// above.
        /// </summary>
        public const UInt64 AV_CH_LAYOUT_STEREO_DOWNMIX = (AV_CH_STEREO_LEFT | AV_CH_STEREO_RIGHT);
        /// <summary>
        /// AVOption flags, also powers of two, passed as opt_flags to av_opt_find to restrict which
        /// options match.
        /// </summary>
        public const Int32 AV_OPT_FLAG_ENCODING_PARAM = 1;
        public const Int32 AV_OPT_FLAG_DECODING_PARAM = 2;
        public const Int32 AV_OPT_FLAG_AUDIO_PARAM = 8;
        public const Int32 AV_OPT_FLAG_VIDEO_PARAM = 16;
        public const Int32 AV_OPT_FLAG_SUBTITLE_PARAM = 32;
        /// <summary>
        /// Dictionary flag that fills the value 2 left free among AV_DICT_MATCH_CASE (1) and
        /// AV_DICT_DONT_STRDUP_KEY (4).
        /// </summary>
        public const Int32 AV_DICT_IGNORE_SUFFIX = 2;
        /// <summary>
        /// search_flags for the av_opt_* calls; AV_OPT_SEARCH_CHILDREN (1) and
        /// AV_OPT_SEARCH_FAKE_OBJ (2) can be ORed together.
        /// </summary>
        public const Int32 AV_OPT_SEARCH_FAKE_OBJ = 2;
        public const Int32 AV_OPT_SEARCH_CHILDREN = 1;
        /// <summary>
        /// 1 &lt;&lt; 12 is 4096, a bit well above the other option flags here.
        /// </summary>
        public const Int32 AV_OPT_MULTI_COMPONENT_RANGE = 1 << 12;
        /// <summary>
        /// Pixel format descriptor flags; each is a separate bit, tested with bitwise AND against
        /// the flags of the descriptor returned by av_pix_fmt_desc_get.
        /// </summary>
        public const Int32 AV_PIX_FMT_FLAG_BE = 1;
        public const Int32 AV_PIX_FMT_FLAG_PAL = 2;
        public const Int32 AV_PIX_FMT_FLAG_BITSTREAM = 4;
        public const Int32 AV_PIX_FMT_FLAG_HWACCEL = 8;
        public const Int32 AV_PIX_FMT_FLAG_PLANAR = 16;
        public const Int32 AV_PIX_FMT_FLAG_RGB = 32;
        public const Int32 AV_PIX_FMT_FLAG_PSEUDOPAL = 64;
        public const Int32 AV_PIX_FMT_FLAG_ALPHA = 128;
        /// <summary>
        /// Buffer size used by av_err2str; an error text longer than 63 bytes plus terminator does
        /// not fit.
        /// </summary>
        public const Int32 AV_ERROR_MAX_STRING_SIZE = 64;
        /// <summary>
        /// Positive errno values; FFmpeg reports them negated, as av_opt_set_int_list does when it
        /// returns -EINVAL.
        /// </summary>
        public const Int32 ENOMEM = 12;
        /// <summary>
        /// Unlike the errno constants this one is already negative, so it is compared directly with
        /// a return value and not negated.
        /// </summary>
        public const Int32 AVERROR_EXPERIMENTAL = (-0x2bb2afa8);
        public const Int32 EAGAIN = 11;
        public const Int32 EINVAL = 22;
        /// <summary>
        /// Already-negative error codes returned as-is; the two differ by exactly 1.
        /// </summary>
        public const Int32 AVERROR_INPUT_CHANGED = -1668179713;
        public const Int32 AVERROR_OUTPUT_CHANGED = -1668179714;

        /// <summary>
        /// Lambda values are fixed-point with 7 fractional bits.
        /// </summary>
        public const Int32 FF_LAMBDA_SHIFT = 7;
        /// <summary>
        /// 1 &lt;&lt; 7 = 128, the lambda value for a quality of 1.0.
        /// </summary>
        public const Int32 FF_LAMBDA_SCALE = 1 << FF_LAMBDA_SHIFT;
        public const Int32 FF_QP2LAMBDA = 118;
        /// <summary>
        /// 256 * 128 - 1 = 32767, the top of the lambda range.
        /// </summary>
        public const Int32 FF_LAMBDA_MAX = 256 * 128 - 1;
        /// <summary>
        /// Quality shares the lambda scale, so it is also 128.
        /// </summary>
        public const Int32 FF_QUALITY_SCALE = FF_LAMBDA_SCALE;

        /// <summary>
        /// Alias rather than a separate enum member: asking for RGB32 gives the BGRA format.
        /// </summary>
        public const AVPixelFormat AV_PIX_FMT_RGB32 = AVPixelFormat.AV_PIX_FMT_BGRA;
        #endregion

        #region 自定义

        /// <summary>
        /// Entry point in libuseass.dll that takes a graph handle, a name, a path and a FontParam;
        /// last_filter is passed by ref so the native side can write a filter pointer back to the
        /// caller.
        /// </summary>
        [DllImportAttribute("libuseass.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int init_ass_new2(IntPtr graph, string name, string path, ref FontParam pfontparam, ref IntPtr last_filter);
        /// <summary>
        /// Same entry point with three extra trailing int arguments; it binds the same exported
        /// name, so both overloads must agree with what the native function reads.
        /// </summary>
        [DllImportAttribute("libuseass.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int init_ass_new2(IntPtr graph, string name, string path, ref FontParam pfontparam, ref IntPtr last_filter, int i, int j, int bffplay);
        #endregion
        #region avutil.h
        
        /// <summary>
        /// Return the LIBavutil library version number.
        /// </summary>
        /// <returns></returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern UInt32 avutil_version();

        /// <summary>
        /// Return the libavutil build-time configuration.
        /// </summary>
        /// <returns></returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr avutil_configuration();


        /// <summary>
        /// Return the libavutil license.
        /// </summary>
        /// <returns></returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr avutil_license();


        /// <summary>
        /// Counts elements of elsize bytes at list until one equals term, and returns that count
        /// without the terminator.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_int_list_length_for_size(int elsize, IntPtr list, Int64 term);

        /// <summary>
        /// Wall-clock time in microseconds.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_gettime();

        /// <summary>
        /// Microsecond time from an arbitrary origin, meant for measuring intervals rather than
        /// telling the date.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_gettime_relative();

        /// <summary>
        /// Nonzero when the clock behind av_gettime_relative is monotonic.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_gettime_relative_is_monotonic();

        /// <summary>
        /// Sleeps for usec microseconds; 1000000 is one second.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_usleep(UInt64 usec);

        /// <summary>
        /// Looks up key in dictionary m; passing IntPtr.Zero as prev starts at the first entry, and
        /// passing the previous result continues from there to find later matches.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_dict_get(IntPtr m, [MarshalAs(UnmanagedType.LPStr)] string key, IntPtr prev, Int32 flags);
        
        /// <summary>
        /// Overload taking the previous entry as a managed AVDictionaryEntry by ref instead of the
        /// pointer returned by the earlier call.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_dict_get(IntPtr m, [MarshalAs(UnmanagedType.LPStr)] string key, ref AVDictionaryEntry prev, Int32 flags);

        /// <summary>
        /// Number of entries in m.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_dict_count(IntPtr m);

        /// <summary>
        /// pm is by ref because the native side allocates the dictionary when the pointer is
        /// IntPtr.Zero and may replace it; keep the updated value and later release it with
        /// av_dict_free.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_dict_set(ref IntPtr pm, string key, string value, Int32 flags);

        /// <summary>
        /// Overload taking the value as a native string pointer; with AV_DICT_DONT_STRDUP_VAL the
        /// dictionary takes ownership of that memory instead of copying it.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_dict_set(ref IntPtr pm, string key, IntPtr value, Int32 flags);

        /// <summary>
        /// Frees every entry and the dictionary, then sets the caller's pointer to IntPtr.Zero.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_dict_free(ref IntPtr m);

        /// <summary>
        /// dst is an out parameter, so the caller's previous value is not passed to the native
        /// side.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_dict_copy(out IntPtr dst, IntPtr src, Int32 flags);

        /// <summary>
        /// Stores value as its decimal text under key.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_dict_set_int(ref IntPtr pm, [MarshalAs(UnmanagedType.LPStr)] string key, Int64 value, Int32 flags);

        /// <summary>
        /// The frame accessors below come in ref AVFrame and IntPtr forms: the first takes a
        /// managed struct by reference, the second a native frame pointer such as one from
        /// av_frame_alloc.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_best_effort_timestamp(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_best_effort_timestamp(IntPtr frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_best_effort_timestamp(ref AVFrame frame, Int64 val);

        /// <summary>
        /// Duration of the packet the frame came from, in the stream's time base.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_pkt_duration(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_pkt_duration(IntPtr frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_pkt_duration(ref AVFrame frame, Int64 val);

        /// <summary>
        /// Byte offset in the input of the packet the frame came from.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_pkt_pos(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_pkt_pos(IntPtr frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_pkt_pos(ref AVFrame frame, Int64 val);

        /// <summary>
        /// Channel mask of an audio frame, in the same bit layout as the AV_CH_* constants,
        /// returned here as a signed Int64.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_frame_get_channel_layout(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_channel_layout(ref AVFrame frame, Int64 val);

        /// <summary>
        /// Channel count of an audio frame, which the setter below writes.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_channels(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_channels(IntPtr frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_channels(ref AVFrame frame, Int32 val);

        /// <summary>
        /// Audio sample rate in Hz, for example 44100.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_sample_rate(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_sample_rate(ref AVFrame frame, Int32 val);

        /// <summary>
        /// Returns the frame's metadata dictionary pointer, usable with av_dict_get and
        /// av_dict_count.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_frame_get_metadata(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_metadata(ref AVFrame frame, IntPtr val);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_decode_error_flags(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_decode_error_flags(ref AVFrame frame, Int32 val);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_pkt_size(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_pkt_size(ref AVFrame frame, Int32 val);

        /// <summary>
        /// Returns the address of the frame's metadata pointer rather than the dictionary itself.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr avpriv_frame_get_metadatap(ref AVFrame frame);

        /// <summary>
        /// stride and type are by ref so the native side can write the table's row stride and kind
        /// back to the caller.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_frame_get_qp_table(ref AVFrame f, ref Int32 stride, ref Int32 type);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_frame_set_qp_table(ref AVFrame f, ref AVBufferRef buf, int stride, int type);

        /// <summary>
        /// Color space and color range accessors use the AVColorSpace and AVColorRange enums, so
        /// those enums must match the native values.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVColorSpace av_frame_get_colorspace(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_colorspace(ref AVFrame frame,AVColorSpace val);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVColorRange av_frame_get_color_range(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_set_color_range(ref AVFrame frame, AVColorRange val);

        /// <summary>
        /// Allocates data buffers for a frame whose format, width and height (or sample count and
        /// layout) are already set; align sets buffer alignment, and 0 lets the library choose.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_buffer(ref AVFrame frame, Int32 align);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_get_buffer(IntPtr frame, Int32 align);
       
        /// <summary>
        /// Drops the frame's buffer references and resets its fields; the frame itself stays
        /// allocated.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_unref(ref AVFrame frame);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_unref(IntPtr frame);
        /// <summary>
        /// Makes dst reference the same buffers as src; the four overloads cover every mix of
        /// managed struct and native pointer for dst and src.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_ref(ref AVFrame dst, ref AVFrame src);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_ref(IntPtr dst, ref AVFrame src);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_ref(ref AVFrame dst, IntPtr src);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_frame_ref(IntPtr dst, IntPtr src);

        /// <summary>
        /// Allocates an empty frame and returns a native pointer, or IntPtr.Zero on failure;
        /// release it with av_frame_free.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_frame_alloc();

        /// <summary>
        /// Takes the pointer by ref so the native side can free the frame and set the caller's
        /// variable to IntPtr.Zero.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_frame_free(ref IntPtr frame);

        /// <summary>
        /// Returns the bytes needed for an audio buffer; for 2 channels of 1024 two-byte samples
        /// with align 1 that is 2 * 1024 * 2 = 4096; linesize may be IntPtr.Zero when the line size
        /// is not needed.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_samples_get_buffer_size(IntPtr linesize, int nb_channels, int nb_samples, AVSampleFormat sample_fmt, int align);

        /// <summary>
        /// Bytes per sample of a format, for example 2 for 16-bit samples.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_get_bytes_per_sample(AVSampleFormat sample_fmt);

        /// <summary>
        /// Returns a pointer to a static name string owned by the library; read it with
        /// Marshal.PtrToStringAnsi and do not free it.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_get_sample_fmt_name(AVSampleFormat sample_fmt);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVSampleFormat av_get_sample_fmt([MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// Maps a planar sample format to its interleaved counterpart.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVSampleFormat av_get_packed_sample_fmt(AVSampleFormat sample_fmt);

        /// <summary>
        /// Counts the set bits of the mask, so AV_CH_LAYOUT_5POINT1 (0x60F) gives 6.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_get_channel_layout_nb_channels(UInt64 channel_layout);

        /// <summary>
        /// Returns a layout mask for a channel count, for example the stereo mask for 2.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_get_default_channel_layout(int nb_channels);

        /// <summary>
        /// Writes a readable layout description into buf, which must hold buf_size bytes.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_get_channel_layout_string(IntPtr buf, Int32 buf_size, Int32 nb_channels, UInt64 channel_layout);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern UInt64 av_get_channel_layout([MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// Enumerates built-in layouts by index; the out parameters receive the mask and a
        /// library-owned name, and a negative return marks an index past the end.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_get_standard_channel_layout(UInt32 index, out UInt64 layout, out IntPtr name);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_get_channel_name(UInt64 channel);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_get_channel_description(UInt64 channel);

        /// <summary>
        /// Both return static library-owned strings.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_get_media_type_string(AVMediaType media_type);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern char av_get_picture_type_char(AVPictureType pict_type);

        /// <summary>
        /// Sets option name on an object from its text value; the overloads accept a native pointer
        /// or a managed AVFilterGraph or AVCodecContext by ref.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string val, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set(ref AVFilterGraph obj, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string val, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set(ref AVCodecContext obj, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string val, Int32 search_flags);

        /// <summary>
        /// Integer form of av_opt_set with the same object overloads.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set_int(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string name, Int64 val, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set_int(ref AVCodecContext obj, [MarshalAs(UnmanagedType.LPStr)] string name, Int64 val, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_opt_set_int(object obj, [MarshalAs(UnmanagedType.LPStr)] string name, Int64 val, Int32 search_flags);
        
        /// <summary>
        /// Looks up an option description and returns a pointer to it, or IntPtr.Zero when no
        /// option matches the name, unit and flags.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_find(IntPtr obj, string name, string unit, Int32 opt_flags, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_find(ref AVFormatContext obj, string name, string unit, Int32 opt_flags, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_find(ref AVCodecContext obj, string name, string unit, Int32 opt_flags, Int32 search_flags);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_find(ref IntPtr obj, string name, string unit, Int32 opt_flags, Int32 search_flags);
        
        /// <summary>
        /// out_val must be the address of a pointer variable; the native side stores a newly
        /// allocated string there.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_get(IntPtr obj, string name, Int32 search_flags, IntPtr out_val);
        
        /// <summary>
        /// Reads an integer option into out_val; a negative return is an error code.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_get_int(IntPtr obj, string name, int search_flags, out Int64 out_val);

        /// <summary>
        /// options is by ref because the dictionary is replaced by one that holds only the entries
        /// the object did not accept.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_set_dict(ref object obj, ref IntPtr options);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_set_dict(ref AVCodecContext obj, ref IntPtr options);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_set_dict(IntPtr obj, ref IntPtr options);

        /// <summary>
        /// Parses val as a combination of flags for option o and writes the result to flags_out.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_flags(IntPtr obj, IntPtr o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 flags_out);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_flags(ref AVFormatContext obj, IntPtr o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 flags_out);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_flags(ref AVCodecContext obj, IntPtr o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 flags_out);

        /// <summary>
        /// Parses val as an integer for option o; the overloads differ in how the object and the
        /// option are passed.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_int(IntPtr obj, IntPtr o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 int_out);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_int(IntPtr obj, ref AVOption o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 int_out);
        
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_eval_int(ref AVCodecContext obj, IntPtr o, [MarshalAs(UnmanagedType.LPStr)] string val, ref Int32 int_out);
        
        /// <summary>
        /// Returns the address of the named field inside obj, found through the class descriptor
        /// avclass.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_ptr(IntPtr avclass, ref AVFrame obj, [MarshalAs(UnmanagedType.LPStr)] string name);

        /// <summary>
        /// Copies size bytes from val into a binary option; av_opt_set_int_list computes that size.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_set_bin(IntPtr obj, string name, IntPtr val, int size, int search_flags);

        /// <summary>
        /// Iterates an object's options: IntPtr.Zero as prev gives the first option, and each
        /// result passed back gives the next.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_opt_next(IntPtr obj, IntPtr prev);

        /// <summary>
        /// ropts is by ref because parsing advances it past the pair just read; rkey and rval
        /// receive newly allocated strings.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_opt_get_key_value(ref IntPtr ropts, string key_val_sep, string pairs_sep, Int32 flags, ref IntPtr rkey, ref IntPtr rval);

        /// <summary>
        /// Frees memory owned by the object's options.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_opt_free(IntPtr obj);

        /// <summary>
        /// Parses a frame rate such as "25" or "30000/1001" into rate.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_parse_video_rate(ref AVRational rate, [MarshalAs(UnmanagedType.LPStr)] string str);

        /// <summary>
        /// Parses str into q, bounded by max; the byte[] overload takes the text as raw bytes.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_parse_ratio(ref AVRational q, [MarshalAs(UnmanagedType.LPStr)] string str, int max, int log_offset, IntPtr log_ctx);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_parse_ratio(ref AVRational q, [MarshalAs(UnmanagedType.LPArray)] byte[] str, int max, int log_offset, IntPtr log_ctx);

        /// <summary>
        /// Parses a size such as "640x480" into the two by-ref integers.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_parse_video_size(ref int width_ptr, ref int height_ptr, [MarshalAs(UnmanagedType.LPStr)] string str);

        /// <summary>
        /// Parses a time into timeval in microseconds; a nonzero duration reads the text as a
        /// length rather than a date.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_parse_time(ref Int64 timeval, [MarshalAs(UnmanagedType.LPStr)] string timestr, int duration);

        /// <summary>
        /// Rescales a from time base bq to cq with an explicit rounding mode.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_rescale_q_rnd(Int64 a, AVRational bq, AVRational cq, AVRounding round);

        /// <summary>
        /// Computes a * bq / cq; for example 90000 in 1/90000 converted to 1/1000 gives 1000.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_rescale_q(Int64 a, AVRational bq, AVRational cq);

        /// <summary>
        /// Computes a * b / c, for example 10 * 3 / 4 = 7.5, rounded to the nearest integer.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_rescale(Int64 a, Int64 b, Int64 c);

        /// <summary>
        /// Compares two timestamps in different time bases and returns -1, 0 or 1.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_compare_ts(Int64 ts_a, AVRational tb_a, Int64 ts_b, AVRational tb_b);

        /// <summary>
        /// last is by ref because the native side keeps its running position there between calls.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int64 av_rescale_delta(AVRational in_tb, Int64 in_ts, AVRational fs_tb, Int32 duration, ref Int64 last, AVRational out_tb);

        /// <summary>
        /// Looks up a pixel format by name.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVPixelFormat av_get_pix_fmt([MarshalAs(UnmanagedType.LPStr)] string name);
        #region defined in avutil.h

        /// <summary>
        /// A new 1/AV_TIME_BASE rational on every call, that is 1/1000000, so av_q2d of it is
        /// 0.000001.
        /// </summary>
        public static AVRational AV_TIME_BASE_Q()
        {
            return new AVRational { num = 1, den = AV_TIME_BASE };
        }


        /// <summary>
        /// term is widened from Int32 to the Int64 the native function expects.
        /// </summary>
        public static int av_int_list_length(Int32 elsize, IntPtr list, Int32 term)
        {
            return av_int_list_length_for_size(elsize, list, term);
        }

        /// <summary>
        /// Sends a terminated list of integers as a binary option; the list length times elemsize
        /// must fit in an int.
        /// </summary>
        public static int av_opt_set_int_list(IntPtr obj, string name, IntPtr val, int elemsize, int term, int flags)
        {
            // Length is computed twice; when the product would exceed Int32.MaxValue it returns
            // -EINVAL without calling av_opt_set_bin. For elemsize 4 and three elements before
            // term, 12 bytes are sent.
            return av_int_list_length(elemsize, val, term) <= Int32.MaxValue / elemsize ? av_opt_set_bin(obj, name, val, av_int_list_length(elemsize, val, term) * elemsize, flags) : -EINVAL;
        }

        /// <summary>
        /// True only when numerator and denominator are both positive: 1/25 passes, while 0/1 and
        /// -1/2 do not.
        /// </summary>
        public static bool IsValid(this AVRational rat)
        {
            return (!(rat.den <= 0 || (rat.num <= 0)));
        }
        #endregion defined in avutil.h


        #endregion defined in avutil.h

        #region mem.h
        /// <summary>
        /// Native allocation; release the result with av_free or av_freep.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_malloc(uint size);

        /// <summary>
        /// Like av_malloc, but the memory is filled with zeros.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_mallocz(uint size);

        /// <summary>
        /// Releases memory from av_malloc and its relatives; the Object and ref AVFrame overloads
        /// marshal the argument differently.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_free(IntPtr ptr);
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_free(Object ptr);
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_free(ref AVFrame ptr);
        /// <summary>
        /// av_freep frees and then clears a pointer, so it needs the pointer's address: the ref
        /// overloads pass the caller's variable, and the plain IntPtr overload must be given the
        /// address of a pointer.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_freep(ref Byte[] ptr);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_freep(ref IntPtr ptr);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_freep(IntPtr ptr);

        /// <summary>
        /// Resizes ptr to hold nmemb elements of size bytes and returns the new block.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_realloc_array(IntPtr ptr, uint nmemb, uint size);

        /// <summary>
        /// Allocate or reallocate an array.
        /// //If ptr is NULL and nmemb and size are not 0, 
        /// //the call is equivalent to av_malloc_array().
        /// //@note non-const quantifier is due to the historical signature of this
        /// //function.
        /// @param[in, out] ptr  Pointer to a memory block or NULL
        /// @param[in]      nmemb Number of elements
        /// @param[in]      size  Size of the single element
        /// 重置指针ptr指向的数组的大小
        /// </summary>
        /// <param name="ptr">in, out  Pointer to a memory block or NULL</param>
        /// <param name="nmemb">in     Number of elements</param>
        /// <param name="size">in      Size of the single element</param>
        /// <returns>Zero on success, a negative error code on failure</returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_reallocp_array(IntPtr ptr, uint nmemb, uint size);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_reallocp_array(ref Object ptr, uint nmemb, uint size);

        /// <summary>
        /// Grows *ptr only when *size is below min_size, and updates size to the new capacity.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_fast_malloc(ref IntPtr ptr, ref uint size, uint min_size);

        /// <summary>
        /// Reallocate the given block if it is not large enough, otherwise do nothing.
        /// @see av_realloc
        /// 重置ptr所指向的nelem个长度为elsize的连续空间的大小
        /// </summary>
        /// <param name="ptr">Allocated memory area pointer</param>
        /// <param name="nelem">Number of elements in the array</param>
        /// <param name="elsize">Size in bytes of each element</param>
        /// <returns>ptr if the block is large enough, and modified otherwise</returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_realloc_f(IntPtr ptr, uint nelem, uint elsize);

        /// <summary>
        /// Reallocate the given block if it is not large enough, otherwise do nothing.
        /// Allocation goes through API av_realloc(). On failure, the pointer is freed and set to NULL.
        /// <para />
        /// @see av_realloc <para />
        /// </summary>
        /// <param name="ptr">pointer - Allocated memory area pointer </param>
        /// <param name="size">size – Desired minimal size.</param>
        /// <returns>ptr if the block is large enough, and modified otherwise</returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_realloc(IntPtr ptr, uint size);
        #region defined in mem.h

        /// <summary>
        /// Refuses when size is 0 or when nmemb * size could reach the int range limit, returning
        /// IntPtr.Zero before calling av_malloc.
        /// </summary>
        public static IntPtr av_malloc_array(uint nmemb, uint size)
        {
            // For size 8 the bound is 2147483647 / 8 = 268435455, so nmemb 268435455 is refused
            // and 268435454 (2147483632 bytes) is allowed; nmemb 0 passes through to av_malloc(0).
            if (size == 0 || nmemb >= 2147483647u / size)
            {
                return IntPtr.Zero;
            }
            return av_malloc(nmemb * size);
        }

        /// <summary>
        /// q_list must point to rationals ending with a zero entry; returns the index of the one
        /// nearest to q.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_find_nearest_q_idx(AVRational q, IntPtr q_list);

        /// <summary>
        /// Reduces num/den to lowest terms with both parts at most max, for example 50/100 to 1/2;
        /// returns nonzero when the result is exact.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_reduce(ref int dst_num, ref int dst_den, Int64 num, Int64 den, Int64 max);

        /// <summary>
        /// Multiplication and addition of rationals, returned by value.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVRational av_mul_q(AVRational b, AVRational c);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern AVRational av_add_q(AVRational b, AVRational c);

        /// <summary>
        /// Copies src into dst, writing at most size bytes including the terminator.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern UInt32 av_strlcpy(IntPtr dst, [MarshalAs(UnmanagedType.LPStr)] string src, uint size);

        /// <summary>
        /// Appends to the string in dst within size bytes; the overloads take src as managed text
        /// or a native pointer.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint av_strlcat(IntPtr dst, [MarshalAs(UnmanagedType.LPStr)] string src, uint size);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint av_strlcat(IntPtr dst, IntPtr src, uint size);

        /// <summary>
        /// Returns a newly allocated native copy of the text; only the format string is passed,
        /// with no arguments.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_asprintf(string str);
        #endregion defined in mem.h
        #endregion

        #region pixfmt.h
        /// <summary>
        /// Returns a static name string owned by the library, or IntPtr.Zero for an unknown format.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_get_pix_fmt_name(AVPixelFormat pix_fmt);

        /// <summary>
        /// Returns a pointer to the format's descriptor, whose flags use the AV_PIX_FMT_FLAG_*
        /// bits.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_pix_fmt_desc_get(AVPixelFormat pix_fmt);
#endregion

        #region eval.h
        /// <summary>
        /// av_expr_parse takes these as function pointers (Marshal.GetFunctionPointerForDelegate);
        /// the delegates must stay alive for every later av_expr_eval on the same expression.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate double Funcs1Callback(IntPtr ptr, double d);
        /// <summary>
        /// Two-argument form for func2_names, under the same lifetime rule as the one-argument
        /// delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate double Funcs2Callback(IntPtr ptr, double d1, double d2);

        /// <summary>
        /// 解析一个表达式.
        /// </summary>
        /// <param name="expr">the resulting expression.</param>
        /// <param name="s">the expression as a zero terminated string, for example "1+2^3+5*5+sin(2/3)". 支持的标识符：（1）id：const中的常数；（2）func1：包括sin,cos,abs,floor,st,vt;（3）func2:包括max,min,refroundt;（4）如果i/p in b..的这种格式，则会自动转化为min(max(i/p,a),b)</param>
        /// <param name="const_names"></param>
        /// <param name="func1_names"></param>
        /// <param name="funcs1"></param>
        /// <param name="func2_names"></param>
        /// <param name="funcs2"></param>
        /// <param name="log_offset"></param>
        /// <param name="log_ctx"></param>
        /// <returns></returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_expr_parse(
            ref IntPtr expr, string s,
            [MarshalAs(UnmanagedType.LPArray)] string[] const_names,
            [MarshalAs(UnmanagedType.LPArray)]string[] func1_names,
            [MarshalAs(UnmanagedType.LPArray)] IntPtr[] funcs1,
            [MarshalAs(UnmanagedType.LPArray)] string[] func2_names,
            [MarshalAs(UnmanagedType.LPArray)] IntPtr[] funcs2, Int32 log_offset, IntPtr log_ctx);
        /// <summary>
        /// const_values is read by position, so its order must match the const_names given to
        /// av_expr_parse.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern double av_expr_eval(IntPtr e,[MarshalAs(UnmanagedType.LPArray)] double[] const_values, IntPtr opaque);

        /// <summary>
        /// Frees an expression returned by av_expr_parse.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_expr_free(IntPtr e);

        #endregion

        #region error

        /// <summary>
        /// Writes the text for errnum into errbuf, at most errbuf_size bytes.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_strerror(Int32 errnum, IntPtr errbuf, uint errbuf_size);
        #endregion error

        #region log.h
        /// <summary>
        /// Shape of a native log callback; the delegate given to av_log_set_callback must stay
        /// referenced for as long as the library may log, or the collector may free it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AVLogCallback(IntPtr ptr,int i, string str, IntPtr args);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MsgCallback(int level, string fmt, IntPtr args, IntPtr data);

        /// <summary>
        /// Takes a combination of AV_LOG_SKIP_REPEATED and AV_LOG_PRINT_LEVEL.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_log_set_flags(int arg);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_log_get_flags();

        /// <summary>
        /// fmt is passed as the format string itself with no arguments bound.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_log(IntPtr avcl, int level, [MarshalAs(UnmanagedType.LPStr)] string fmt);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_vlog(IntPtr avcl, int level, string fmt, [MarshalAs(UnmanagedType.LPStr)] string vl);

        /// <summary>
        /// Messages above the current level are dropped; levels use the AV_LOG_* values below.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_log_get_level();

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_log_set_level(int level);

        /// <summary>
        /// The library keeps the function pointer made from callback, so the caller must keep the
        /// delegate alive.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_log_set_callback(AVLogCallback callback);

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_log_default_callback(IntPtr avcl, int level, [MarshalAs(UnmanagedType.LPStr)] string fmt, [MarshalAs(UnmanagedType.LPStr)] string vl);
        #endregion

        #region buffer.h
        /// <summary>
        /// Called when the last reference to a buffer made by av_buffer_create goes away; the same
        /// delegate lifetime rule applies.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FreeCallback(IntPtr opaque, IntPtr data);

        /// <summary>
        /// Wraps existing memory at data of size bytes as a reference-counted buffer; free runs
        /// with opaque when it is released.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr av_buffer_create(
            IntPtr data, Int32 size, FreeCallback free, IntPtr opaque, int flags
            );
        /// <summary>
        /// Release function that frees data with av_free.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_buffer_default_free(IntPtr opaque, IntPtr data);
        #endregion buffer.h

        #region string.h
        /// <summary>
        /// Appends formatted text to the byte array dst within size bytes; fmt goes through the
        /// LPUtf8StrMarshaler custom marshaler.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern UInt32 av_strlcatf
            ([MarshalAs(UnmanagedType.LPArray)] byte[] dst, uint size, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler))]string fmt);

        /// <summary>
        /// Reads the first four characters as a little-endian 32-bit value, with x[0] in the low
        /// byte; the string needs at least four characters or indexing throws.
        /// </summary>
        public static uint AV_RL32(string x)
        {
            // For "abcd": x[3] << 8 | x[2] is 0x6463 and x[1] << 8 | x[0] is 0x6261, so the result
            // is 0x64636261.
            return ((uint)((x)[3] << 8 | (x)[2]) << 16 | (uint)((x)[1] << 8 | (x)[0]));
        }
        /// <summary>
        /// Returns a native copy of s; free it with av_free. The overload below takes the text as a
        /// signed byte array.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr av_strdup(string s);

        /// <summary>
        /// Duplicate a string.
        /// </summary>
        /// <param name="s">s String to be duplicated</param>
        /// <returns>A pointer to the duplicated string, NULL if allocation failed</returns>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr av_strdup(
            [MarshalAs(UnmanagedType.LPArray)] SByte[] s);

        /// <summary>
        /// buf is by ref because the native side moves it past the token it read; the returned
        /// token is newly allocated.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr av_get_token(ref IntPtr buf, [MarshalAs(UnmanagedType.LPStr)] string term);
        #endregion string.h


        #region bprint.h

        /// <summary>
        /// buf must point to memory large enough for the bprint struct; size_init and size_max
        /// bound its growth.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_bprint_init(IntPtr buf,UInt32 size_init, UInt32 size_max);

        /// <summary>
        /// Appends fmt to the bprint buffer after UTF-8 conversion by the custom marshaler.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_bprintf
            (IntPtr buf, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(SyvaVo.Media.FFMpeg.LPUtf8StrMarshaler))]string fmt);

        #endregion bprint.h

        #region intmath.h
        /// <summary>
        /// Integer base-2 logarithm: 1 gives 0, 8 gives 3 and 9 also gives 3.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_log2(UInt32 v);

        #endregion

        #region cpu.h
        /// <summary>
        /// Reads the CPU feature flags; av_force_cpu_flags replaces them with the given value.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int av_get_cpu_flags();

        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void av_force_cpu_flags(Int32 flags);
        #endregion

        #region imgutils.h
        /// <summary>
        /// Bytes per row of one plane for the given format and width, or a negative error code.
        /// </summary>
        [DllImport("avutil-54.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Int32 av_image_get_linesize(AVPixelFormat pix_fmt, int width, int plane);

        #endregion

        /// <summary>
        /// Swaps numerator and denominator, so 1/25 becomes 25/1; 0/1 becomes 1/0, for which av_q2d
        /// gives infinity.
        /// </summary>
        public static AVRational av_inv_q(AVRational q)
        {
            return new AVRational { num = q.den, den = q.num };
        }
        /// <summary>
        /// Explicit layout puts both fields at offset 0, so writing one and reading the other
        /// reinterprets the same 32 bits with no numeric conversion.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct av_intfloat32
        {
            [FieldOffset(0)]
            public UInt32 i;
            [FieldOffset(0)]
            public float f;
        };
        /// <summary>
        /// 64-bit version of the same overlay, for UInt64 and Double.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct av_intfloat64
        {
            [FieldOffset(0)]
            public UInt64 i;
            [FieldOffset(0)]
            public Double f;
        };
        /// <summary>
        /// Members number from 0 with no gaps, so AV_MATRIX_ENCODING_NB equals 7, the count of the
        /// encodings before it.
        /// </summary>
        public enum AVMatrixEncoding
        {
            AV_MATRIX_ENCODING_NONE,
            AV_MATRIX_ENCODING_DOLBY,
            AV_MATRIX_ENCODING_DPLII,
            AV_MATRIX_ENCODING_DPLIIX,
            AV_MATRIX_ENCODING_DPLIIZ,
            AV_MATRIX_ENCODING_DOLBYEX,
            AV_MATRIX_ENCODING_DOLBYHEADPHONE,
            AV_MATRIX_ENCODING_NB
        }
        /// <summary>
        /// Both fields are set once at type load by reinterpreting the given bit patterns through
        /// av_int2float.
        /// </summary>
        public static float NAN = av_int2float(0x7FC00000);
        public static float INFINITY = av_int2float(0x7F800000);

        /// <summary>
        /// Writes i into the overlay and reads the float back, so the bits are kept as they are.
        /// </summary>
        public static float av_int2float(UInt32 i)
        {
            av_intfloat32 v;
            v = new av_intfloat32();
            v.i = i;
            return v.f;
        }

        /// <summary>
        /// Reverse of av_int2float; for example 1.0f gives 0x3F800000.
        /// </summary>
        public static UInt32 av_float2int(float f)
        {
            av_intfloat32 v;
            v = new av_intfloat32();
            v.f = f;
            return v.i;
        }

        /// <summary>
        /// Double version of av_int2float, using the 64-bit overlay.
        /// </summary>
        private static Double av_int2double(UInt64 i)
        {
            av_intfloat64 v;
            v = new av_intfloat64();
            v.i = i;
            return v.f;
        }

        /// <summary>
        /// Reverse of av_int2double; for example 1.0 gives 0x3FF0000000000000.
        /// </summary>
        private static UInt64 av_double2int(Double f)
        {
            av_intfloat64 v;
            v = new av_intfloat64();
            v.f = f;
            return v.i;
        }



        /// <summary>
        /// Swaps the two variables through a temporary; for value types the contents swap, for
        /// reference types the references do.
        /// </summary>
        public static void FFSWAP<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }


        /// <summary>
        /// Clamps a to [amin, amax], for example av_clip(300, 0, 255) gives 255 and av_clip(-5, 0,
        /// 255) gives 0.
        /// </summary>
        public static int av_clip(Int32 a, Int32 amin, Int32 amax)
        {
            // When amin exceeds amax it writes a console message and returns -1 instead of
            // clamping.
            if (amin > amax)
            {
                Console.WriteLine("av_clip参数有问题！");
                return -1;
            }
            if (a < amin) return amin;
            if (a > amax) return amax;
            return a;
        }
        /// <summary>
        /// convert a value to string
        /// </summary>
        /// <param name="errnum"></param>
        /// <returns></returns>
        public static string av_err2str(Int32 errnum)
        {
            // The buffer is unmanaged so av_strerror can write into it; it is freed right after
            // the text has been read into a managed string.
            IntPtr p_Buffer;
            p_Buffer = Marshal.AllocHGlobal(AV_ERROR_MAX_STRING_SIZE);
            string errorString = av_make_error_string(p_Buffer, (uint)AV_ERROR_MAX_STRING_SIZE, errnum);
            Marshal.FreeHGlobal(p_Buffer);
            return errorString;
        }

        /// <summary>
        /// The text returned is whatever av_strerror left in errbuf, read up to the first zero
        /// byte.
        /// </summary>
        public static string av_make_error_string(IntPtr errbuf, uint errbuf_size, Int32 errnum)
        {
             av_strerror(errnum, errbuf, errbuf_size);
            return Marshal.PtrToStringAnsi(errbuf);
        }

        /// <summary>
        /// 以浮点值返回一个分数
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double av_q2d(AVRational a)
        {
            // Casting the denominator makes the division floating point, so 1/25 gives 0.04 and
            // not 0; a zero denominator gives infinity or NaN.
            return a.num / (double)a.den;
        }
        /// <summary>
        /// Each AVERROR_* helper calls CommonClass.FFERRTAG with four characters on every call
        /// instead of storing a constant; compare results with == against a native return value.
        /// </summary>
        public static int AVERROR_EOF()
        {
            return CommonClass.FFERRTAG('E', 'O', 'F', ' ');
        }

        /// <summary>
        /// Several of these tags start with the character '\xF8', followed by three letters.
        /// </summary>
        public static int AVERROR_OPTION_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'O', 'P', 'T');
        }

        #region AVERRORTAG macro
        public static int AVERROR_UNKNOWN()
        {
            return CommonClass.FFERRTAG('U', 'N', 'K', 'N'); /* unknown error */
        }
        public static int AVERROR_BSF_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'B', 'S', 'F');
        }
        public static int AVERROR_BUG()
        {
            return CommonClass.FFERRTAG('B', 'U', 'G', '!');
        }
        public static int AVERROR_BUFFER_TOO_SMALL()
        {
            return CommonClass.FFERRTAG('B', 'U', 'F', 'S');
        }
        public static int AVERROR_DECODER_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'D', 'E', 'C');
        }

        public static int AVERROR_DEMUXER_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'D', 'E', 'M');
        }
        public static int AVERROR_ENCODER_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'E', 'N', 'C');
        }
        public static int AVERROR_EXIT()
        {
            return CommonClass.FFERRTAG('E', 'X', 'I', 'T'); /* immediate exit was requested; the called function should not be restarted */
        }
        public static int AVERROR_EXTERNAL()
        {
            return CommonClass.FFERRTAG('E', 'X', 'T', ' ');
        }

        /// <summary>
        /// Filter not found
        /// </summary>
        /// <returns></returns>
        public static int AVERROR_FILTER_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'F', 'I', 'L');
        }

        public static int AVERROR_INVALIDDATA()
        {
            return CommonClass.FFERRTAG('I', 'N', 'D', 'A');
        }

        public static int AVERROR_MUXER_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'M', 'U', 'X');
        }
        public static int AVERROR_PATCHWELCOME()
        {
            return CommonClass.FFERRTAG('P', 'A', 'W', 'E');
        } /* not yet implemented in FFmpeg, patches welcome */
        public static int AVERROR_PROTOCOL_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'P', 'R', 'O');
        }
        public static int AVERROR_STREAM_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', 'S', 'T', 'R');
        }
        public static int AVERROR_BUG2()
        {
            return CommonClass.FFERRTAG('B', 'U', 'G', ' ');
        }
        /// <summary>
        /// The HTTP helpers put the status digits, or X for a range, in the last three characters.
        /// </summary>
        public static int AVERROR_HTTP_BAD_REQUEST()
        {
            return CommonClass.FFERRTAG('\xF8', '4', '0', '0');
        }
        public static int AVERROR_HTTP_UNAUTHORIZED()
        {
            return CommonClass.FFERRTAG('\xF8', '4', '0', '1');
        }
        public static int AVERROR_HTTP_FORBIDDEN()
        {
            return CommonClass.FFERRTAG('\xF8', '4', '0', '3');
        }
        public static int AVERROR_HTTP_NOT_FOUND()
        {
            return CommonClass.FFERRTAG('\xF8', '4', '0', '4');
        }
        public static int AVERROR_HTTP_OTHER_4XX()
        {
            return CommonClass.FFERRTAG('\xF8', '4', 'X', 'X');
        }
        public static int AVERROR_HTTP_SERVER_ERROR()
        {
            return CommonClass.FFERRTAG('\xF8', '5', 'X', 'X');
        }
        #endregion

        #region AVLOGCUSTOM  macro
        /// Something went really wrong and we will crash now.
        public const int AV_LOG_PANIC = 0;
        /// Something went wrong and recovery is not possible.
        /// For example, no header was found for a format which depends
        /// on headers or an illegal combination of parameters is used.
        public const int AV_LOG_FATAL = 8;

        /// Something went wrong and cannot losslessly be recovered.
        /// However, not all future data is affected.
        public const int AV_LOG_ERROR = 16;

        /// Something somehow does not look correct. This may or may not
        /// lead to problems. An example would be the use of '-vstrict -2'.
        public const int AV_LOG_WARNING = 24;

        /// <summary>
        /// Log levels are spaced 8 apart, and a message is shown when its level is at or below the
        /// current level.
        /// </summary>
        public const int AV_LOG_INFO = 32;

        public const int AV_LOG_VERBOSE = 40;

        /// Stuff which is only useful for libav* developers.
        public const int AV_LOG_DEBUG = 48;

        /// <summary>
        /// 48 - (-8) = 56; AV_LOG_QUIET is declared further down, which is allowed because C#
        /// constants do not depend on declaration order.
        /// </summary>
        public const int AV_LOG_MAX_OFFSET = (AV_LOG_DEBUG - AV_LOG_QUIET);

        /// <summary>
        /// Flags for av_log_set_flags, as separate bits.
        /// </summary>
        public const int AV_LOG_SKIP_REPEATED = 1;
        public const int AV_LOG_PRINT_LEVEL = 2;

        /// <summary>
        /// Shifts x left by 8 bits, so 5 gives 1280.
        /// </summary>
        public static int AV_LOG_C(int x)
        {
            return x << 8;
        }

        /// <summary>
        /// Lowest level; set it with av_log_set_level to suppress all output.
        /// </summary>
        public const int AV_LOG_QUIET = -8;

        #endregion

        #region rational.h
        /// <summary>
        /// unchecked lets the cast wrap 0x8000000000000000 into long.MinValue, the marker for a
        /// missing timestamp.
        /// </summary>
        public const long AV_NOPTS_VALUE = unchecked((long)0x8000000000000000);
        /// <summary>
        /// Microseconds per second; av_gettime and av_parse_time use this unit, and AV_TIME_BASE_Q
        /// builds 1/1000000 from it.
        /// </summary>
        public const Int32 AV_TIME_BASE = 1000000;

        #endregion
    }
}
