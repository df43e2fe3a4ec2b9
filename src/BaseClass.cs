using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// FFMpeg should have a way to share options
    /// </summary>
    public class BaseClass
    {
        /// <summary>
        /// Handles start as IntPtr.Zero, meaning no options are set until native code assigns one.
        /// </summary>
        public IntPtr sws_opts = IntPtr.Zero;
        public IntPtr swr_opts = IntPtr.Zero;
        public IntPtr format_opts = IntPtr.Zero;
        public IntPtr codec_opts = IntPtr.Zero;

        /// <summary>
        /// Resampling options are a separate handle from swr_opts.
        /// </summary>
        public IntPtr resample_opts = IntPtr.Zero;
    }
}
