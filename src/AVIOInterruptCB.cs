using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Callback that aborts blocking I/O when it returns nonzero; opaque is handed back to it.
    /// </summary>
    public struct AVIOInterruptCB
    {
        public IntPtr callback;

        public IntPtr opaque;
    }
}
