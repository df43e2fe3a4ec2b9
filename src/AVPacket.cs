using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Managed mirror of the native packet. Field order and widths must match the native struct,
    /// because contexts embed it by value; AVStream does this for attached_pic.
    /// </summary>
    public struct AVPacket
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DestructCallback(ref AVPacket avpkt);

        /// <summary>
        /// <para>A reference to the reference-counted buffer where the packet data is</para>
        /// <para>stored.</para>
        /// <para>May be NULL, then the packet data is not reference-counted.</para>
        /// </summary>
        public IntPtr buf;

        /// <summary>
        /// <para>Presentation timestamp in AVStream->time_base units; the time at which</para>
        /// <para>the decompressed packet will be presented to the user.</para>
        /// <para>Can be AV_NOPTS_VALUE if it is not stored in the file.</para>
        /// <para>pts MUST be larger or equal to dts as presentation cannot happen before</para>
        /// <para>decompression, unless one wants to view hex dumps. Some formats misuse</para>
        /// <para>the terms dts and pts/cts to mean something different. Such timestamps</para>
        /// <para>must be converted to true pts/dts before they are stored in AVPacket.</para>
        /// </summary>
        public long pts;

        /// <summary>
        /// <para>Decompression timestamp in AVStream->time_base units; the time at which</para>
        /// <para>the packet is decompressed.</para>
        /// <para>Can be AV_NOPTS_VALUE if it is not stored in the file.</para>
        /// </summary>
        public long dts;

        /// <summary>
        /// Points to size bytes of payload. When buf is zero this memory is not reference-counted,
        /// so keep it alive while the packet is in use.
        /// </summary>
        public IntPtr data;
        public int size;
        /// <summary>
        /// Index into the owning format context's stream array. It must be a valid stream index for
        /// that context.
        /// </summary>
        public int stream_index;

        /// <summary>
        /// Packet flags, see AV_PKT_FLAG_*.
        /// </summary>
        public int flags;

        /// <summary>
        /// <para>Additional packet data that can be provided by the container.</para>
        /// <para>Packet can contain several types of side information.</para>
        /// </summary>
        public IntPtr side_data;

        /// <summary>
        /// Number of AVPacketSideData entries that side_data points to. Zero means there is no side
        /// data.
        /// </summary>
        public int side_data_elems;

        /// <summary>
        /// <para>Duration of this packet in AVStream->time_base units, 0 if unknown.</para>
        /// <para>Equals next_pts - this_pts in presentation order.</para>
        /// </summary>
        public int duration;

        /// <summary>
        /// Deprecated slot that is kept only so that priv and later fields stay at their native
        /// offsets. Removing it would shift the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        [Obsolete("use buf")]
        public DestructCallback destruct;

        [ObsoleteAttribute("left for internal libavcodec use")]
        public IntPtr priv;

        /// <summary>
        /// <para>byte position in stream, -1 if unknown</para>
        /// </summary>
        public long pos;

        /// <summary>
        /// <para>Time difference in AVStream->time_base units from the pts of this</para>
        /// <para>packet to the point at which the output from the decoder has converged</para>
        /// <para>independent from the availability of previous frames. That is, the</para>
        /// <para>frames are virtually identical no matter if decoding started from</para>
        /// <para>the very first frame or from this keyframe.</para>
        /// <para>Is AV_NOPTS_VALUE if unknown.</para>
        /// <para>This field is not the display duration of the current packet.</para>
        /// <para>This field has no meaning if the packet does not have AV_PKT_FLAG_KEY</para>
        /// <para>set.</para>
        /// <para>The purpose of this field is to allow seeking in streams that have no</para>
        /// <para>keyframes in the conventional sense. It corresponds to the</para>
        /// <para>recovery point SEI in H.264 and match_time_delta in NUT. It is also</para>
        /// <para>essential for some types of subtitle streams to ensure that all</para>
        /// <para>subtitles are correctly displayed after seeking.</para>
        /// </summary>
        public long convergence_duration;
    }
}
