using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// One key and value of an AVDictionary, read from native memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AVDictionaryEntry
    {
        public string key;

        public string value;
    }
}
