using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A chapter of a file: its time range in time_base units, and its metadata dictionary.
    /// </summary>
    public struct AVChapter
    {
        public int id;

        public AVRational time_base;

        public long start;

        public long end;

        public IntPtr metadata;
    }
}
