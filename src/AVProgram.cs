using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A program of a file; only its metadata dictionary is read.
    /// </summary>
    public struct AVProgram
    {
        public IntPtr metadata;
    }
}
