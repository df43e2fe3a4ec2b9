using System.Runtime.InteropServices;
using System.Security;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Bindings to the libavdevice calls that the library makes, in avdevice-56.dll.
    /// </summary>
    public static class AVDevice
    {
        [DllImport("avdevice-56.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public extern static void avdevice_register_all();
    }
}
