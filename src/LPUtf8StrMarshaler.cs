/*
 * Turns a string into a zero-terminated UTF-8 buffer in unmanaged memory for a native call, and
 * back again. The buffer that MarshalManagedToNative allocates is freed by CleanUpNativeData.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Marshals a string to native code as UTF-8 bytes with a terminating zero, in memory that is
    /// freed after the call.
    /// </summary>
    public class LPUtf8StrMarshaler : ICustomMarshaler
    {
        private static readonly LPUtf8StrMarshaler instance = new LPUtf8StrMarshaler();

        /// <summary>
        /// The cookie is ignored. The instance holds no state, so every parameter shares it.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
            {
                return IntPtr.Zero;
            }
            byte[] bytes = Encoding.UTF8.GetBytes((string)managedObj);
            // One extra byte holds the terminating zero written below. For example, "é" encodes to
            // 2 bytes and gets a 3-byte buffer.
            IntPtr buffer = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            Marshal.WriteByte(buffer, bytes.Length, 0);
            return buffer;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return Marshal.PtrToStringUTF8(pNativeData);
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeHGlobal(pNativeData);
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            // -1 because a string has no fixed native size.
            return -1;
        }
    }
}
