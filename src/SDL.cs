using System;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Bindings to the SDL2 calls that the library makes, in SDL2.dll.
    /// </summary>
    public static class SDL
    {
        private const string nativeLibName = "SDL2.dll";

        public const int SDL_INIT_VIDEO = 0x00000020;

        public enum SDL_EventType : uint
        {
            SDL_SYSWMEVENT = 0x201,

            SDL_USEREVENT = 0x8000,
        }

        /// <summary>
        /// Returns 0 on success, or a negative value when a subsystem can't start.
        /// </summary>
        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_Init(uint flags);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_Quit();

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_SetHint([MarshalAs(UnmanagedType.LPUTF8Str)] string name, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        /// <summary>
        /// state 0 ignores the events of that type; the previous state is returned.
        /// </summary>
        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SDL_EventState(SDL_EventType type, int state);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_DisableScreenSaver();

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_CreateMutex();

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_LockMutex(IntPtr mutex);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_UnlockMutex(IntPtr mutex);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_DestroyMutex(IntPtr mutex);
    }
}
