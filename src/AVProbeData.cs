/*
 * All pointers are raw native addresses; buf_size sits beside buf.
 */
using System;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVProbeData
    {
        public IntPtr filename;
        public IntPtr buf;
        public int buf_size;
        public IntPtr mime_type;
    }
}
