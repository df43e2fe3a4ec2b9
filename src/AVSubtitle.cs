using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Display times are offsets in milliseconds from pts. rects points to num_rects native
    /// rectangle pointers.
    /// </summary>
    public struct AVSubtitle
    {
        public ushort format;

        public uint start_display_time; /* relative to packet pts, in ms */
        public uint end_display_time; /* relative to packet pts, in ms */
        public uint num_rects;
        public IntPtr rects;
        /// <summary>
        /// pts uses AV_TIME_BASE units, not the stream time base, so rescale it before comparing it
        /// with packet times.
        /// </summary>
        public long pts; /* Same as packet pts, in AV_TIME_BASE */
    }
}
