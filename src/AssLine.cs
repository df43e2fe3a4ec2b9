/*
 * Serializable managed record of one subtitle line: start, end and text.
 */
using System;

namespace SyvaVo.Media.FFMpeg
{
    [Serializable]
    public struct AssLine
    {
        public long StartTime;
        public long EndTime;
        public string Text;
    }
}
