using System.Linq;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Numbered from 0 in declaration order, except FULL_RAW, which is pinned.
    /// </summary>
    public enum AVStreamParseType
    {
        AVSTREAM_PARSE_NONE,

        /// <summary>
        /// <para>full parsing and repack</para>
        /// </summary>
        AVSTREAM_PARSE_FULL,

        /// <summary>
        /// <para>Only parse headers, do not repack.</para>
        /// </summary>
        AVSTREAM_PARSE_HEADERS,

        /// <summary>
        /// <para>full parsing and interpolation of timestamps for frames not starting on a packet boundary</para>
        /// </summary>
        AVSTREAM_PARSE_TIMESTAMPS,

        /// <summary>
        /// <para>full parsing and repack of the first frame only, only implemented for H.264 currently</para>
        /// </summary>
        AVSTREAM_PARSE_FULL_ONCE,

        /// <summary>
        /// <para>full parsing and segmentation of data to make it possible to extract pcm without a (slow) full decoding of the data. Also used to extract some side information which are typically removed during normal parsing.</para>
        /// <para>Currently used to extract 4 bit closed captioning from H.264 within an mp4 container.</para>
        /// </summary>
        AVSTREAM_PARSE_FULL_RAW = (('W' << 24) + ('A' << 16) + ('R' << 8) + 0),
    }
}
