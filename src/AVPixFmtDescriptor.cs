using System;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Names matter little to the marshaller, but order does: nb_components and the shifts are
    /// single bytes and must stay byte-wide.
    /// </summary>
    public struct AVPixFmtDescriptor
    {
        public IntPtr name;

        /// <summary>
        /// <para>Number of components in the pixel format.</para>
        /// <para>For example, for RGB it is 3, for YUVA it is 4 and so on.</para>
        /// </summary>
        public byte nb_components;

        /// <summary>
        /// <para>Amount to shift the luma width right to find the chroma width.</para>
        /// <para>For YV12 this is 1 for example.</para>
        /// <para>chroma_width = -((-luma_width) >> log2_chroma_w)</para>
        /// <para>The note above is needed to ensure rounding up.</para>
        /// <para>This value only refers to the chroma components.</para>
        /// </summary>
        public byte log2_chroma_w;

        /// <summary>
        /// <para>Amount to shift the luma height right to find the chroma height.</para>
        /// <para>For YV12 this is 1 for example.</para>
        /// <para>chroma_height = -((-luma_height) >> log2_chroma_h)</para>
        /// <para>The note above is needed to ensure rounding up.</para>
        /// <para>This value only refers to the chroma components.</para>
        /// </summary>
        public byte log2_chroma_h;

        /// <summary>
        /// Native flag bits. Whether the RGB or YUV bit is set changes how comp indices are read.
        /// </summary>
        public byte flags;

        /// <summary>
        /// <para>Parameters that describe how pixels are packed.</para>
        /// <para>If the format has 1 or 2 components, then luma is 0.</para>
        /// <para>If the format has 3 or 4 components:</para>
        /// <para>if the RGB flag is set then 0 = red, 1 = green, 2 = blue and 3 = alpha</para>
        /// <para>else if the YUV flag is set then 0 = luma, 1 = cb, 2 = cr and 3 = alpha</para>
        /// <para>else 0 = gray, 1 = alpha.</para>
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public AVComponentDescriptor[] comp;

        public IntPtr alias;
    }
}
