/*
 * Links input file, stream and channel indexes to output file and stream indexes.
 */
namespace SyvaVo.Media.FFMpeg
{
    public struct AudioChannelMap
    {
        public int file_idx, stream_idx, channel_idx; // input
        public int ofile_idx, ostream_idx;            // output
    }
}
