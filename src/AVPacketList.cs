/*
 * Embeds the packet by value, followed by a raw next address.
 */
using System;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVPacketList
    {
        public AVPacket pkt;
        public IntPtr next;
    }
}
