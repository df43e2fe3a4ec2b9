using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A demuxer or muxer context: its streams, programs, chapters and metadata (native arrays and dictionaries).
    /// </summary>
    public struct AVFormatContext
    {
        public uint nb_streams;

        public IntPtr streams;

        public uint nb_programs;

        public IntPtr programs;

        public uint nb_chapters;

        public IntPtr chapters;

        public IntPtr metadata;
    }
}
