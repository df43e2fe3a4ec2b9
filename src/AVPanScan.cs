/*
 * position is an inline array of six shorts, so it must hold exactly six elements when marshalled.
 */
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVPanScan
    {
        public int id;
        public int width;
        public int height;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public short[] position;
    }
}
