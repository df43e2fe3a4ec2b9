using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Managed mirror of the native stream. Every field, including the internal ones below, must
    /// stay in native order and size, because the stream is read by offset from native memory.
    /// </summary>
    public struct AVStream
    {
        /// <summary>
        /// stream index in AVFormatContext
        /// </summary>
        public int index;

        /// <summary>
        /// Format-specific stream ID.
        /// decoding: set by libavformat
        /// encoding: set by the user, replaced by libavformat if left unset.
        /// </summary>
        public int id;

        /// <summary>
        /// <para>Codec context associated with this stream. Allocated and freed by</para>
        /// <para>libavformat.</para>
        /// <para>- decoding: The demuxer exports codec information stored in the headers</para>
        /// <para>here.</para>
        /// <para>- encoding: The user sets codec information, the muxer writes it to the</para>
        /// <para>output. Mandatory fields as specified in AVCodecContext</para>
        /// <para>documentation must be set even if this AVCodecContext is</para>
        /// <para>not actually used for encoding.</para>
        ///
        /// </summary>
        public IntPtr codec;

        /// <summary>
        /// Private stream for codec-specific data.
        /// </summary>
        public IntPtr priv_data;

        /// <summary>
        /// AVFrac, AVPacket and AVProbeData are embedded by value. Any change to their layout moves
        /// every field that follows here.
        /// </summary>
        public AVFrac pts;

        /// <summary>
        /// This is the fundamental unit of time (in seconds) in terms
        /// of which frame timestamps are represented.
        ///
        /// decoding: set by libavformat
        /// encoding: May be set by the caller before avformat_write_header() to
        /// provide a hint to the muxer about the desired timebase. In
        /// avformat_write_header(), the muxer will overwrite this field
        /// with the timebase that will actually be used for the timestamps
        /// written into the file (which may or may not be related to the
        /// user-provided one, depending on the format).
        /// </summary>
        public AVRational time_base;

        /// <summary>
        /// Decoding: pts of the first frame of the stream, in stream time base.
        /// Only set this if you are absolutely 100% sure that the value you set
        /// it to really is the pts of the first frame.
        /// This may be undefined (AV_NOPTS_VALUE).
        /// NOTE:
        /// The ASF header does NOT contain a correct start_time the ASF
        /// demuxer must NOT set this.
        /// </summary>
        public long start_time;

        /// <summary>
        /// Decoding: duration of the stream, in stream time base.
        /// If a source file does not specify a duration, but does specify
        /// a bitrate, this value will be estimated from bitrate and file size.
        /// </summary>
        public long duration;

        /// <summary>
        /// <para>Number of frames in this stream if known or 0</para>
        /// </summary>
        public long nb_frames;

        /// <summary>
        /// Bit set of AV_DISPOSITION values.
        /// </summary>
        public int disposition;

        /// <summary>
        /// <para>Selects which packets can be discarded at will and do not need to be</para>
        /// <para>demuxed.</para>
        /// </summary>
        public AVDiscard discard;

        /// <summary>
        /// Sample aspect ratio (0 if unknown).
        /// That is the width of a pixel divided by the height of the pixel.
        /// Numerator and denominator must be relatively prime and smaller than 256 for some video standards.
        /// </summary>
        public AVRational sample_aspect_ratio;

        public IntPtr metadata;
        /// <summary>
        /// Frames per second as a rational. A zero den means the rate is unknown.
        /// </summary>
        public AVRational avg_frame_rate;

        /// <summary>
        /// <para>For streams with AV_DISPOSITION_ATTACHED_PIC disposition this packet will</para>
        /// <para>contain the attached picture.</para>
        /// <para>decoding: set by libavformat, must not be modified by the caller.</para>
        /// <para>encoding: unused</para>
        /// </summary>
        public AVPacket attached_pic;

        /// <summary>
        /// An array of side data that applies to the whole stream (i.e. the
        /// container does not allow it to change between packets).
        ///
        /// There may be no overlap between the side data in this array and side data
        /// in the packets. I.e. a given side data is either exported by the muxer
        /// (demuxing) / set by the caller (muxing) in this array, then it never
        /// appears in the packets, or the side data is exported / sent through
        /// the packets always and appears in no way in this array.
        /// </summary>
        public IntPtr side_data;
        /// <summary>
        /// Number of AVPacketSideData entries behind side_data.
        /// </summary>
        public int nb_side_data;
        public int event_flags;

        public const int AVSTREAM_EVENT_FLAG_METADATA_UPDATED = 0x0001;

        #region Misc stream data
        /// <summary>
        /// 30 * 12 + 7 + 6 = 373 candidate time bases tried during frame-rate guessing.
        /// </summary>
        public const int MAX_STD_TIMEBASES = 30 * 12 + 7 + 6;

        public IntPtr info;

        /// <summary>
        /// Example: with 33 bits, pts wraps around after 2^33 ticks.
        /// </summary>
        public int pts_wrap_bits; // number of bits in pts (used for wrapping control)

        public long first_dts;
        public long cur_dts;
        public long last_IP_pts;
        public int last_IP_duration;

        /// <summary>
        /// number of packets to buffer for codec probing
        /// </summary>
        public const int MAX_PROBE_PACKETS = 2500;

        public int probe_packets;
        public int codec_info_nb_frames;

        /// <summary>
        /// <para>Indicates if the parser has to be used for this stream.</para>
        /// <para>the demuxer code needs to know to what format the stream</para>
        /// <para>is but it is ut meant to be used by demuxer</para>
        /// </summary>
        public AVStreamParseType need_parsing;

        /// <summary>
        /// This demuxer-only data is not part of the public API, therefor it is included
        /// as pointer.
        /// </summary>
        public IntPtr parser;
        public IntPtr last_in_packet_buffer;
        public AVProbeData probe_data;
        public const int MAX_REORDER_DELAY = 16;

        /// <summary>
        /// Holds MAX_REORDER_DELAY + 1 = 17 entries. The array size must match the native array or
        /// the fields after it are misread.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = AVStream.MAX_REORDER_DELAY + 1)]
        public long[] pts_buffer;

        public IntPtr index_entries; // <Only used if the format does not
        public int nb_index_entries;
        /// <summary>
        /// Allocated capacity in bytes, distinct from the nb_index_entries count.
        /// </summary>
        public uint index_entries_allocated_size;

        public AVRational r_frame_rate;

        public int stream_identifier;

        public long interleaver_chunk_size;
        public long interleaver_chunk_duration;

        public int request_probe;

        public int skip_to_keyframe;
        public int skip_samples;

        /// <summary>
        /// <para>If not 0, the number of samples that should be skipped from the start of</para>
        /// <para>the stream (the samples are removed from packets with pts==0, which also</para>
        /// <para>assumes negative timestamps do not happen).</para>
        /// </summary>
        public long first_discard_sample;

        public long last_discard_sample;
        public int nb_decoded_frames;
        public long mux_ts_offset;
        public long pts_wrap_reference;
        public int pts_wrap_behavior;
        public int update_initial_durations_done;

        /// <summary>
        /// This array and the byte array below share the 17-entry size of pts_buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REORDER_DELAY + 1)]
        public long[] pts_reorder_error;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_REORDER_DELAY + 1)]
        public byte[] pts_reorder_error_count;

        public long last_dts_for_order_check;
        public byte dts_ordered;
        public byte dts_misordered;

        public int inject_global_side_data;

        /// <summary>
        /// Native string pointer, which may be zero.
        /// </summary>
        public IntPtr recommended_encoder_configuration;

        /// <summary>
        /// <para>display aspect ratio (0 if unknown)</para>
        /// </summary>
        public AVRational display_aspect_ratio;
        #endregion Misc stream data
    }
}
