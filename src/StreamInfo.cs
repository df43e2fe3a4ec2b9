using System;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A stream of the input file: its index among all the file's streams, its codec and its
    /// codec profile (as libavcodec numbers them).
    /// </summary>
    [Serializable]
    public class StreamInfo
    {
        public int index;

        public AVCodecID codec_id;

        public int Profile;
    }

    [Serializable]
    public class AudioStreamInfo : StreamInfo
    {
    }

    /// <summary>
    /// A video stream, with its codec level and its time bases (tbc, tbn, tbr).
    /// </summary>
    [Serializable]
    public class VideoStreamInfo : StreamInfo
    {
        public int Level;

        public double in_framerate_tbc;

        public double in_framerate_tbn;

        public double in_framerate_tbr;
    }

    /// <summary>
    /// An external subtitle file burnt into the video, styled by subtitle_params.
    /// sub_embedded_text drops the input's own subtitle streams from the output.
    /// </summary>
    [Serializable]
    public class SubtitleInfo
    {
        public string subtitles_path;

        public bool sub_embedded_text;

        public FontParam subtitle_params;
    }

    /// <summary>
    /// A text drawn over the video at x, y (pixels), in fontcolor (a colour name or 0xRRGGBB),
    /// fontsize and, when fontfile is set, that font. move_type makes it scroll across the
    /// picture, speed pixels a second.
    /// </summary>
    [Serializable]
    public class VFDrawText
    {
        public string text;

        public string fontfile;

        public int fontsize = 24;

        public string fontcolor = "white";

        public int x;

        public int y;

        public DrawTextMoveType move_type;

        public int speed = 100;
    }

    /// <summary>
    /// An audio file that replaces the video's own audio; duration in microseconds.
    /// </summary>
    [Serializable]
    public class ExternalAudioInfo
    {
        public string audio_path;

        public long duration;
    }

    /// <summary>
    /// The stereoscopic layout of the input (in_type) and the one to convert it to (out_type).
    /// </summary>
    [Serializable]
    public class Info3D
    {
        public Type3D in_type;

        public Type3D out_type;
    }

    [Serializable]
    public class InfoImagesToVideo
    {
    }
}
