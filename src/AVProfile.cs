using System;

namespace SyvaVo.Media.FFMpeg
{
    public struct AVProfile
    {
        public int profile;
        /// <summary>
        /// Native string pointer. An entry list of profiles usually ends with an unknown profile
        /// marker.
        /// </summary>
        public IntPtr name; // short name for the profile
    }
}
