using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// An option of an AVClass; only its type is read.
    /// </summary>
    public struct AVOption
    {
        public AVOptionType type;
    }

    /// <summary>
    /// A single allowed range for an option. value_min and value_max bound the value, and str
    /// points to a native description string.
    /// </summary>
    public struct AVOptionRange
    {
        public IntPtr str;
        public double value_min;
        public double value_max;
        public double component_min;
        public double component_max;
        public int is_range;
    }

    /// <summary>
    /// range points to a native array of range pointers. nb_ranges times nb_components gives the
    /// element count to read.
    /// </summary>
    public struct AVOptionRanges
    {
        public IntPtr range;
        public int nb_ranges;
        public int nb_components;
    }
}
