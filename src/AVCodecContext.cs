using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A codec context: the codec, its extradata and its audio channels.
    /// </summary>
    public struct AVCodecContext
    {
        public AVCodecID codec_id;

        public IntPtr extradata;

        public int extradata_size;

        public int channels;

        public ulong channel_layout;
    }
}
