// Replacement for the MediaInfo wrapper that CommonClass uses: a small binding over the served
// libmediainfo (libmediainfo.so.0) and its UTF-8 MediaInfoA_* calls.
using System;
using System.Runtime.InteropServices;

namespace Apowersoft.Utils
{
    public enum StreamKind
    {
        General,
        Video,
    }

    public class MediaInfo
    {
        private const string lib = "libmediainfo.so.0";

        [DllImport(lib)] private static extern IntPtr MediaInfoA_New();
        [DllImport(lib)] private static extern void MediaInfoA_Delete(IntPtr handle);
        [DllImport(lib)] private static extern UIntPtr MediaInfoA_Open(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string fileName);
        [DllImport(lib)] private static extern void MediaInfoA_Close(IntPtr handle);
        [DllImport(lib)] private static extern IntPtr MediaInfoA_Inform(IntPtr handle, UIntPtr reserved);
        [DllImport(lib)] private static extern IntPtr MediaInfoA_Get(IntPtr handle, StreamKind streamKind, UIntPtr streamNumber, [MarshalAs(UnmanagedType.LPUTF8Str)] string parameter, int kindOfInfo, int kindOfSearch);

        private IntPtr handle = MediaInfoA_New();

        ~MediaInfo()
        {
            MediaInfoA_Delete(handle);
        }

        /// <summary>Opens a file; returns 1 when it could be read, else 0.</summary>
        public int Open(string fileName)
        {
            return (int)MediaInfoA_Open(handle, fileName);
        }

        public void Close()
        {
            MediaInfoA_Close(handle);
        }

        /// <summary>The text report of the open file.</summary>
        public string Inform()
        {
            return Marshal.PtrToStringUTF8(MediaInfoA_Inform(handle, UIntPtr.Zero));
        }

        /// <summary>One value of a stream by its parameter name, such as "Format" or "Duration".</summary>
        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            // kindOfInfo 1 is the value as text, kindOfSearch 0 finds the parameter by its name.
            return Marshal.PtrToStringUTF8(MediaInfoA_Get(handle, streamKind, (UIntPtr)streamNumber, parameter, 1, 0));
        }
    }
}
