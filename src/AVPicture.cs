using System;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Eight plane pointers paired with eight line strides. A linesize is the byte distance between
    /// rows, and it can be larger than the visible width.
    /// </summary>
    public struct AVPicture
    {
        /// <summary>
        /// Byte pointers pointing to the top of each planar component of the frame.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public IntPtr[] data;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] linesize;
    }
}
