/*
 * Holds the settings of one media job and turns them into an ffmpeg argument list. GetCmdargv
 * starts the list with the program name, lets convert_type pick the builder that appends inputs
 * and options, and ends it with the output path. Most builders first call SetTaskTimes, which adds
 * one -i per clip (with its -ss and -t) or a single -i for the whole file, so input i of the
 * command is clip i. SetConvertParam builds per-input filter chains through SetTaskComplexFilter,
 * joins them with a concat filter when there are several clips, writes the -map arguments and
 * hands over to SetCommonParams for codec, rate, size and audio options. Several builders write
 * back into the task while they run (stream indexes, qscale, pix_format, output size, audio
 * defaults), so a second call starts from the changed values.
 */
using Zenvitor.Infrastructure.Extension;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SyvaVo.Media.FFMpeg
{
    [Serializable]
    public partial class ConvertTask
    {
        /// <summary>
        /// Written after -threads as it is, unless SetCommonParams replaces it for large frames, an
        /// .avs input or libvpx.
        /// </summary>
        private string _threads = "auto";
        /// <summary>
        /// This profile and the level below are written after -profile:v and -level only when the
        /// output video codec is libx264.
        /// </summary>
        private string _h264_profile = "baseline";
        private string _h264_profile_level = "3";
        private string _in_file;
        private string _out_file;
        /// <summary>
        /// Sent as -b:v only when qscale is negative by the time SetCommonParams runs; otherwise
        /// quality flags control the rate.
        /// </summary>
        private int _out_vbitrate = 800000;
        private int _out_abitrate = 128000;
        private int _out_samplerate = 44100;
        /// <summary>
        /// A percentage: 100 adds no filter, and any other value becomes a volume filter of
        /// value/100, so 150 gives volume=1.5.
        /// </summary>
        private int _volume = 100;
        /// <summary>
        /// -1 means no transpose filter; any other value is written straight after transpose=.
        /// </summary>
        private int _transpose = -1;
        public bool bmergevideonoconvert = false;
        private string _in_fname;
        private string _out_fname;
        private string _in_vcname;
        private string _out_vcname;
        /// <summary>
        /// When set, SetCommonParams overrides qscale and picks the high-quality crf, x265 crf or
        /// quantiser bounds of the output codec.
        /// </summary>
        private bool _highquality;
        public bool bConvert_Video_Merge = false;
        public bool bConvert_Audio_Merge = false;
        public bool bConvert = false;
        private int _in_vbitrate;
        private double _in_framerate;
        public RotateFlipType in_rotate = RotateFlipType.RotateNoneFlipNone;
        internal bool VFR = false;
        internal int last_stream = -1;
        private double _in_display_aspect_ratio;
        private double _out_framerate = 0.0;
        private int _reso_w;
        private int _reso_h;
        private int _out_reso_w;
        private int _out_reso_h;
        private string _in_acname;
        private string _out_acname;
        private int _in_abitrate;
        private int _in_samplerate;
        private string _in_channel_layout;
        private string _out_channel_layout;
        private string _pix_format;
        private long _duration;
        private long _bitrate;
        /// <summary>
        /// One entry per clip; each clip becomes its own ffmpeg input, and two or more clips are
        /// joined by a concat filter.
        /// </summary>
        private List<ClipTime> _clip_time_list;
        /// <summary>
        /// An empty rectangle means no crop; otherwise it is written as crop=width:height:x:y.
        /// </summary>
        private Rectangle _crop_rect;
        /// <summary>
        /// Saturation, brightness and contrast are percentage offsets where 0 means no change; any
        /// nonzero one makes SetTaskComplexFilter add an eq filter.
        /// </summary>
        private int _saturation;
        private int _brightness;
        private int _contrast;
        private bool _audio_par_change;
        private string _aspect_ratio;
        private string _display_aspect_ratio;
        private bool _hflip;
        private bool _vflip;
        /// <summary>
        /// Path of a temporary copy of the subtitle file, made once when the original path holds
        /// characters the filter graph would need escaped, and reused by the chains of later clips.
        /// </summary>
        internal string sub_temp_path;
        private SubtitleInfo _sub_info;
        private List<VFDrawText> _list_water_text;
        private string _warter_img_path;
        /// <summary>
        /// Its size is the scale given to the watermark image and its location the overlay
        /// position; the default is 1x1 at the top-left corner.
        /// </summary>
        private Rectangle _water_rect = new Rectangle(0, 0, 1, 1);
        /// <summary>
        /// Speed factor used both as the setpts divisor and the atempo factor; exactly 1.0 adds
        /// neither filter.
        /// </summary>
        private double _pts_rate = 1.0;
        /// <summary>
        /// Stream selectors use -1 for a stream that is not used; a -1 video or audio stream gets
        /// no filter chain and leads to -vn or -an.
        /// </summary>
        private int _video_stream = -1;
        private int _audio_stream = -1;
        /// <summary>
        /// Written to the adelay filter for every channel; 0 adds no filter.
        /// </summary>
        private long _adelay;
        /// <summary>
        /// -1 marks bitrate mode: SetCommonParams keeps it and writes -b:v. Any other value is
        /// replaced by 3 or a high-quality value before use.
        /// </summary>
        private double _qscale = 6.0;
        private int _subtitle_stream = -1;
        private List<StreamInfo> _subList;
        private List<StreamInfo> _audioList;
        private ExternalAudioInfo _external_audioinfo;
        /// <summary>
        /// Chooses which streams SetConvertParam keeps and which missing one it replaces with a
        /// generated black or silent input.
        /// </summary>
        private ConcatType _concat_type = ConcatType.none;
        private VideoStreamInfo _video_info;
        private bool _change;
        private Info3D _info_3D;
        private InfoImagesToVideo _info_ImagesToVideo;

        public bool bvob = false;
        public ConvertType convert_type = ConvertType.Normal;
        /// <summary>
        /// Only the input path is set; every other setting keeps the field defaults above until the
        /// caller fills it in.
        /// </summary>
        public ConvertTask(string media_path)
        {
            this._in_file = media_path;
        }

        public ConvertTask()
        {

        }
        
        public string in_file
        {
            get
            {
                return this._in_file;
            }
            set
            {
                this._in_file = value;
            }
        }

        public string out_file
        {
            get
            {
                return this._out_file;
            }
            set
            {
                this._out_file = value;
            }
        }

        public string Threads
        {
            get
            {
                return this._threads;
            }
            set
            {
                this._threads = value;
            }
        }

        public string in_fname
        {
            get
            {
                return this._in_fname;
            }
            set
            {
                this._in_fname = value;
            }
        }

        public string out_fname
        {
            get
            {
                return this._out_fname;
            }
            set
            {
                this._out_fname = value;
            }
        }

        public string in_vcname
        {
            get
            {
                return this._in_vcname;
            }
            set
            {
                this._in_vcname = value;
            }
        }

        public string out_vcname
        {
            get
            {
                return this._out_vcname;
            }
            set
            {
                this._out_vcname = value;
            }
        }

        public bool highquality
        {
            get
            {
                return this._highquality;
            }
            set
            {
                this._highquality = value;
            }
        }

        public string h264_profile
        {
            get
            {
                return this._h264_profile;
            }
            set
            {
                this._h264_profile = value;
            }
        }

        public string h264_profile_level
        {
            get
            {
                return this._h264_profile_level;
            }
            set
            {
                this._h264_profile_level = value;
            }
        }

        public int in_vbitrate
        {
            get
            {
                return this._in_vbitrate;
            }
            set
            {
                this._in_vbitrate = value;
            }
        }

        public int out_vbitrate
        {
            get
            {
                return this._out_vbitrate;
            }
            set
            {
                this._out_vbitrate = value;
            }
        }

        public double in_framerate
        {
            get
            {
                return this._in_framerate;
            }
            set
            {
                this._in_framerate = value;
            }
        }

        public double in_display_aspect_ratio
        {
            get
            {
                return this._in_display_aspect_ratio;
            }
            set
            {
                this._in_display_aspect_ratio = value;
            }
        }

        public double out_framerate
        {
            get
            {
                return this._out_framerate;
            }
            set
            {
                // Rates above 60 are stored as 25, so 120 becomes 25 while 60 stays 60; 0 keeps
                // the source rate, since SetCommonParams writes -r only for a nonzero rate.
                if (value > 60)
                {
                    this._out_framerate = 25;
                }
                else
                {
                    this._out_framerate = value;
                }
            }
        }

        public int in_reso_w
        {
            get
            {
                return this._reso_w;
            }
            set
            {
                this._reso_w = value;
            }
        }

        public int in_reso_h
        {
            get
            {
                return this._reso_h;
            }
            set
            {
                this._reso_h = value;
            }
        }

        public int out_reso_w
        {
            get
            {
                // Reading clamps a stored width above 1920 to 1920 and writes the clamp back into
                // the field, unless no output codec is set or it is libxvid, mpeg4, libx264 or
                // libvpx.
                if (_out_reso_w > 1920 && !string.IsNullOrEmpty(_out_vcname))
                {
                    if (string.Compare(_out_vcname, "libxvid") != 0 && string.Compare(_out_vcname, "mpeg4") != 0 && string.Compare(_out_vcname, "libx264") != 0 && string.Compare(_out_vcname, "libvpx") != 0)
                    {
                        _out_reso_w = 1920;
                    }
                }
                // A stored 0 reads as the input width, so callers see the source width until an
                // output width is set.
                if (_out_reso_w == 0)
                    return this._reso_w;
                return this._out_reso_w;
            }
            set
            {
                if (value > 1920 && !string.IsNullOrEmpty(_out_vcname))
                {
                    if (string.Compare(_out_vcname, "libxvid") != 0 && string.Compare(_out_vcname, "mpeg4") != 0 && string.Compare(_out_vcname, "libx264") != 0 && string.Compare(_out_vcname, "libvpx") != 0)
                    {
                        _out_reso_w = 1920;
                    }
                }
                // Odd widths are rounded down to even, so 1281 is stored as 1280.
                this._out_reso_w = ((value % 2) == 0) ? value : value- 1;
            }
        }

        public int out_reso_h
        {
            get
            {
                // The same rule as the width with a 1080 limit, except that h263 is also allowed
                // to exceed it.
                if (_out_reso_h > 1080 && !string.IsNullOrEmpty(_out_vcname))
                {
                    if (string.Compare(_out_vcname, "libxvid") != 0 && string.Compare(_out_vcname, "mpeg4") != 0 && string.Compare(_out_vcname, "libx264") != 0 && string.Compare(_out_vcname, "libvpx") != 0 && string.Compare(_out_vcname, "h263") != 0)
                    {
                        _out_reso_h = 1080;
                    }
                }
                // A stored 0 reads as the input height.
                if (_out_reso_h == 0)
                    return this._reso_h;
                return this._out_reso_h;
            }
            set
            {
                if (value > 1080 && !string.IsNullOrEmpty(_out_vcname))
                {
                    if (string.Compare(_out_vcname, "libxvid") != 0 && string.Compare(_out_vcname, "mpeg4") != 0 && string.Compare(_out_vcname, "libx264") != 0 && string.Compare(_out_vcname, "libvpx") != 0 && string.Compare(_out_vcname, "h263") != 0)
                    {
                        _out_reso_h = 1080;
                    }
                }
                // Rounded down to even like the width: 721 is stored as 720.
                this._out_reso_h = ((value % 2) == 0) ? value : value - 1;

            }
        }

        public string in_acname
        {
            get
            {
                return this._in_acname;
            }
            set
            {
                this._in_acname = value;
            }
        }

        public string out_acname
        {
            get
            {
                return this._out_acname;
            }
            set
            {
                this._out_acname = value;
            }
        }

        public int in_abitrate
        {
            get
            {
                return this._in_abitrate;
            }
            set
            {
                this._in_abitrate = value;
            }
        }

        public int out_abitrate
        {
            get
            {
                return this._out_abitrate;
            }
            set
            {
                this._out_abitrate = value;
            }
        }

        public int in_samplerate
        {
            get
            {
                return this._in_samplerate;
            }
            set
            {
                this._in_samplerate = value;
            }
        }

        public int out_samplerate
        {
            get
            {
                return this._out_samplerate;
            }
            set
            {
                this._out_samplerate = value;
            }
        }

        public string in_channel_layout
        {
            get
            {
                return this._in_channel_layout;
            }
            set
            {
                this._in_channel_layout = value;
            }
        }

        public string out_channel_layout
        {
            get
            {
                return this._out_channel_layout;
            }
            set
            {
                this._out_channel_layout = value;
            }
        }

        public string pix_format
        {
            get
            {
                return this._pix_format;
            }
            set
            {
                this._pix_format = value;
            }
        }

        public long duration
        {
            get
            {
                return this._duration;
            }
            set
            {
                this._duration = value;
            }
        }

        public long bitrate
        {
            get
            {
                return this._bitrate;
            }
            set
            {
                this._bitrate = value;
            }
        }

        public List<ClipTime> clip_time_list
        {
            get
            {
                return this._clip_time_list;
            }
            set
            {
                this._clip_time_list = value;
            }
        }

        public Rectangle crop_rect
        {
            get
            {
                return this._crop_rect;
            }
            set
            {
                this._crop_rect = value;
            }
        }

        public int saturation
        {
            get
            {
                return this._saturation;
            }
            set
            {
                this._saturation = value;
            }
        }

        public int brightness
        {
            get
            {
                return this._brightness;
            }
            set
            {
                this._brightness = value;
            }
        }

        public int contrast
        {
            get
            {
                return this._contrast;
            }
            set
            {
                this._contrast = value;
            }
        }

        public int volume
        {
            get
            {
                return this._volume;
            }
            set
            {
                this._volume = value;
            }
        }

        public bool audio_par_change
        {
            get
            {
                return this._audio_par_change;
            }
            set
            {
                this._audio_par_change = value;
            }
        }

        public string aspect_ratio
        {
            get
            {
                return this._aspect_ratio;
            }
            set
            {
                this._aspect_ratio = value;
            }
        }

        public string display_aspect_ratio
        {
            get
            {
                return this._display_aspect_ratio;
            }
            set
            {
                this._display_aspect_ratio = value;
            }
        }

        public int transpose
        {
            get
            {
                return this._transpose;
            }
            set
            {
                this._transpose = value;
            }
        }

        public bool hflip
        {
            get
            {
                return this._hflip;
            }
            set
            {
                this._hflip = value;
            }
        }

        public bool vflip
        {
            get
            {
                return this._vflip;
            }
            set
            {
                this._vflip = value;
            }
        }

        public SubtitleInfo sub_info
        {
            get
            {
                return this._sub_info;
            }
            set
            {
                this._sub_info = value;
            }
        }

        public List<VFDrawText> list_water_text
        {
            get
            {
                return this._list_water_text;
            }
            set
            {
                this._list_water_text = value;
            }
        }

        public string warter_img_path
        {
            get
            {
                return this._warter_img_path;
            }
            set
            {
                this._warter_img_path = value;
            }
        }

        public Rectangle Water_rect
        {
            get
            {
                return this._water_rect;
            }
            set
            {
                this._water_rect = value;
            }
        }

        public double pts_rate
        {
            get
            {
                return this._pts_rate;
            }
            set
            {
                // The stored value is whatever EnsureRange returns for the bounds 0.5 and 2.0, and
                // it feeds both setpts and atempo.
                this._pts_rate = value.EnsureRange(0.5, 2.0);
            }
        }

        public int video_stream
        {
            get
            {
                return this._video_stream;
            }
            set
            {
                this._video_stream = value;
            }
        }

        public int audio_stream
        {
            get
            {
                return this._audio_stream;
            }
            set
            {
                this._audio_stream = value;
            }
        }

        public long adelay
        {
            get
            {
                return this._adelay;
            }
            set
            {
                this._adelay = value;
            }
        }

        public double qscale
        {
            get
            {
                return this._qscale;
            }
            set
            {
                this._qscale = value;
            }
        }

        public int subtitle_stream
        {
            get
            {
                return this._subtitle_stream;
            }
            set
            {
                this._subtitle_stream = value;
            }
        }

        public List<StreamInfo> subList
        {
            get
            {
                return this._subList;
            }
            set
            {
                this._subList = value;
            }
        }

        public List<StreamInfo> audioList
        {
            get
            {
                return this._audioList;
            }
            set
            {
                this._audioList = value;
            }
        }

        public ExternalAudioInfo external_audioinfo
        {
            get
            {
                return this._external_audioinfo;
            }
            set
            {
                this._external_audioinfo = value;
            }
        }

        public VideoStreamInfo video_info
        {
            get
            {
                return this._video_info;
            }
            set
            {
                this._video_info = value;
            }
        }

        public bool change
        {
            get
            {
                return this._change;
            }
            set
            {
                this._change = value;
            }
        }

        public ConcatType concat_type
        {
            get
            {
                return this._concat_type;
            }
            set
            {
                this._concat_type = value;
            }
        }

        public Info3D info_3D
        {
            get
            {
                return this._info_3D;
            }
            set
            {
                this._info_3D = value;
            }
        }

        public InfoImagesToVideo info_ImagesToVideo
        {
            get
            {
                return this._info_ImagesToVideo;
            }
            set
            {
                this._info_ImagesToVideo = value;
            }
        }

        /// <summary>
        /// Returns null when the chosen builder reports failure (a 3D layout it can't convert, or a
        /// missing watermark or subtitle file), so callers must check the result before starting
        /// ffmpeg.
        /// </summary>
        internal List<string> GetCmdargv()
        {
            List<string> cmdargv = new List<string>();

            // The list begins with the program name, so the options start at element 1.
            cmdargv.Add("ffmpeg.exe");
            // A convert_type value with no case below gets nothing between the program name and
            // the output path.
            switch (this.convert_type)
            {
                // Image capture reads the clip times and inputs first; SetCaptureParams then asks
                // for a single image frame.
                case ConvertType.CaptureImage:
                    SetTaskTimes(cmdargv);
                    SetCaptureParams(cmdargv);
                    break;
                // Subtitle extraction needs no clip times and no codec options, only the input and
                // a stream selection.
                case ConvertType.ExtracSubtitle:
                    SetExtractSubtitleParam(this, cmdargv);
                    break;
                case ConvertType.ContactFiles:
                    SetContactFilesParam(this,cmdargv);
                    break;
                case ConvertType.ContactVideoandAudio:
                    SetExternalAudioParam(this,cmdargv);
                    break;
                // Only the 3D and convert builders can fail; the other builders always add their
                // arguments.
                case ConvertType.Convert3D:
                    if (this.Set3DParam(this, cmdargv)  < 0)
                    {
                        return null;
                    }
                    break;
                case ConvertType.Normal:
                case ConvertType.VideotoGIF:
                    if (SetConvertParam(this, cmdargv) < 0)
                    {
                        return null;
                    }
                    break;
            }
            // The output path goes last because ffmpeg applies the options written before it to
            // that output file.
            cmdargv.Add(this._out_file);

            return cmdargv;
        }

        private void SetExtractSubtitleParam(ConvertTask task, List<string> cmdargv)
        {
            // The input is given without clip times, so the whole subtitle stream is extracted.
            cmdargv.Add("-i");
            cmdargv.Add(task.in_file);
            cmdargv.Add("-map");
            // Selects subtitle stream N counted among the subtitle streams of input 0, where N is
            // subtitle_stream.
            cmdargv.Add(string.Format("0:s:{0}", task.subtitle_stream));
        }

        private void SetContactFilesParam(ConvertTask task, List<string> cmdargv)
        {
            // Outputs other than .ts, compared ignoring case, read in_file as a list through the
            // concat demuxer, where -safe 0 lets the list name any path; for .ts, in_file is given
            // to ffmpeg as it is.
            string out_ext = Path.GetExtension(task.out_file);
            if (string.Compare(out_ext, ".ts", true) != 0)
            {
                cmdargv.Add("-f");
                cmdargv.Add("concat");
                cmdargv.Add("-safe");
                cmdargv.Add("0");
            }
            cmdargv.Add("-i");
            cmdargv.Add(task.in_file);
            // For .flac output (in any case, like the .ts check above) the streams are not
            // stream-copied.
            if (string.Compare(out_ext, ".flac", true) != 0)
            {
                cmdargv.Add("-c");
                cmdargv.Add("copy");
            }
        }

        /// <summary>
        /// Adds the video input through SetTaskTimes and then the external audio as the next input;
        /// the maps below take video 0 of input 0 and the first audio stream of input 1, which is
        /// the external file when SetTaskTimes added one input.
        /// </summary>
        private void SetExternalAudioParam(ConvertTask task, List<string> cmdargv)
        {
            string af = null;
            this.SetTaskTimes(cmdargv);
            // An audio file longer than the video is cut at read time: -ss 0 and -t duration are
            // input options of the audio input that follows them.
            if (task.external_audioinfo.duration > task.duration)
            {
                cmdargv.Add("-ss");
                cmdargv.Add("0");
                cmdargv.Add("-t");
                cmdargv.Add(task.duration.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            cmdargv.Add("-i");
            cmdargv.Add(task.external_audioinfo.audio_path);
            // A shorter audio track is padded with silence by apad when it is re-encoded; stream
            // copy can't pass through a filter, so with copy the padding is skipped.
            if (task.duration > task.external_audioinfo.duration && string.Compare(task._out_acname, "copy") != 0)
            {
                af = "[1:a:0]apad[a0]";
            }
            if (!string.IsNullOrEmpty(af))
            {
                cmdargv.Add("-filter_complex");
                cmdargv.Add(af);
                cmdargv.Add("-map");
                cmdargv.Add("0:v:0");
                cmdargv.Add("-map");
                cmdargv.Add("[a0]");
            }
            else
            {
                cmdargv.Add("-map");
                cmdargv.Add("0:v:0");
                cmdargv.Add("-map");
                cmdargv.Add("1:a:0");
            }
            SetCommonParams(task, cmdargv);
            // -sn drops subtitle streams when no subtitle stream is selected and no external
            // subtitle file is set, or when sub_embedded_text is set.
            if ((task.subtitle_stream == -1 && (task.sub_info == null || string.IsNullOrEmpty(task.sub_info.subtitles_path))) || (task.sub_info != null && task.sub_info.sub_embedded_text))
            {
                cmdargv.Add("-sn");
            }
            // apad makes the audio endless, so -shortest ends the output when the video ends.
            if (!string.IsNullOrEmpty(af))
            {
                cmdargv.Add("-shortest");
            }
        }

        /// <summary>
        /// -y overwrites an existing output file, -f image2 writes a picture file at the output
        /// path, and -vframes 1 stops after one frame. It always returns 0.
        /// </summary>
        private int SetCaptureParams(List<string> cmdargv)
        {
            // 拼接参数

            cmdargv.Add("-y");

            cmdargv.Add("-f");
            cmdargv.Add("image2");

            cmdargv.Add("-vframes");
            cmdargv.Add("1");
            return 0;
        }

        private int SetConvertParam(ConvertTask task, List<string> cmdargv)
        {
            // 拼接参数
            string arg = null;
            // filter_complex collects the labelled chains and temp_filter_complex the pads that
            // concat reads; input_count counts the real inputs and is also the index a generated
            // lavfi input gets. Returns -1 when a chain can't be built, 0 otherwise.
            string filter_complex = null;
            string temp_filter_complex = "";
            int input_count = 0;

            // Audio-only and video-only jobs drop the other stream before inputs and chains are
            // built, so neither SetTaskTimes nor SetTaskComplexFilter sees it.
            switch (task.concat_type)
            {
                case ConcatType.Audio:
                    task.video_stream = -1;
                    break;
                case ConcatType.Video:
                    task.audio_stream = -1;
                    break;
            }

            SetTaskTimes(cmdargv);
            if (task.clip_time_list != null && task.clip_time_list.Count > 0)
            {
                // Clip i is input i, so the loop passes its position as the input index and clip
                // i's chain reads [i:v:N] and [i:a:M].
                for (int i = 0; i < task.clip_time_list.Count; i++)
                {
                    if (SetTaskComplexFilter(task, ref filter_complex, ref temp_filter_complex, input_count) < 0)
                    {
                        return -1;
                    }
                    ++input_count;
                }
            }
            else
            {
                // Without clips there is one input, index 0.
                if (SetTaskComplexFilter(task, ref filter_complex, ref temp_filter_complex, input_count, task.video_stream >= 0 && task.concat_type == ConcatType.VideoAndAudio) < 0)
                {
                    return -1;
                }
                ++input_count;
            }
            if (task.sub_info != null)
            {
                // Records the output size (or the input size when it reads as 0) on the subtitle
                // parameters as strings; SetTaskComplexFilter leaves the pPlayRes fields out of
                // force_style.
                task.sub_info.subtitle_params.pPlayResX = task.out_reso_w == 0 ? task.in_reso_w.ToString(System.Globalization.CultureInfo.InvariantCulture) : task.out_reso_w.ToString(System.Globalization.CultureInfo.InvariantCulture);
                task.sub_info.subtitle_params.pPlayResY = task.out_reso_h == 0 ? task.in_reso_h.ToString(System.Globalization.CultureInfo.InvariantCulture) : task.out_reso_h.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // -filter_complex is written here for any chain or several inputs; with one input its
            // value is added further down once the trailing ';' is trimmed.
            if (!string.IsNullOrEmpty(filter_complex) || input_count > 1)
            {
                cmdargv.Add("-filter_complex");
                if (input_count > 1)
                {
                    // With two clips, video stream 0, one audio track and no filters,
                    // filter_complex is still null (which concatenates as empty) and the value
                    // becomes '[0:v:0][0:a:0][1:v:0][1:a:0] concat=n=2:v=1:a=1 [v] [a]'.
                    filter_complex = filter_complex + temp_filter_complex + string.Format(" concat=n={0}{1}{2} {3} {4}", input_count, task.video_stream != -1 ? ":v=1" : ":v=0", task.audio_stream != -1 ? ":a=1" : ":a=0", task.video_stream != -1 ? "[v]" : "", task.audio_stream != -1 ? "[a]" : "");
                    cmdargv.Add(filter_complex);
                }
            }

            // audio_index is the position of audio_stream in audioList, used in -map 0:a:N; it
            // stays -1 when no audio is kept or the stream isn't listed.
            int audio_index = -1;
            if (task.audio_stream != -1)
            {
                GetAudioIndex(task, out audio_index);
            }
            long duration = 0;
            // The output length is the source duration, or with clips the sum of clip_duration,
            // e.g. clips of 10 and 5 give 15; it sizes the generated sources and the VideoAndAudio
            // -t.
            if (task.clip_time_list == null || task.clip_time_list.Count == 0)
            {
                duration = task.duration;
            }
            else
            {
                foreach (ClipTime ct in task.clip_time_list)
                {
                    duration += ct.clip_duration;
                }
            }
            string vorig = null;
            if (!string.IsNullOrEmpty(filter_complex) && input_count == 1)
            {
                // With one input there is no concat, so the last chain's trailing ';' is removed
                // because nothing follows it.
                filter_complex = filter_complex.Substring(0, filter_complex.Length - 1);
                cmdargv.Add(filter_complex);
                // For VideoAndAudio the output is capped at the computed duration.
                if (task.concat_type == ConcatType.VideoAndAudio)
                {
                    cmdargv.Add("-t");
                    cmdargv.Add(duration.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            switch (task.concat_type)
            {
                case ConcatType.VideoAndAudio:
                    // A VideoAndAudio job missing one of its two streams gets it from a lavfi
                    // source: a black picture at the output size and rate (out_framerate, else
                    // in_framerate, else 25) or silence. It lasts duration divided by pts_rate so
                    // it matches the sped-up or slowed-down stream, and vorig records which one
                    // was generated.
                    if (task.video_stream == -1 || task.audio_stream == -1)
                    {
                        cmdargv.Add("-f");
                        cmdargv.Add("lavfi");
                        cmdargv.Add("-i");
                        if (task.video_stream == -1)
                        {
                            cmdargv.Add(string.Format("color=c=black:s={0}x{1}:r={2}:sar={0}/{1}:duration={3}",
                                    task.out_reso_w, task.out_reso_h, Math.Abs(task.out_framerate - 0) > 0.000001 ? task.out_framerate :
                                    (Math.Abs(task.in_framerate - 0) > 0.000001 ? task.in_framerate : 25), CommonClass.ConvertToSeconds((long)(duration / pts_rate))));
                            vorig = "v";
                        }
                        if (task.audio_stream == -1)
                        {
                            cmdargv.Add(string.Format("aevalsrc=0:duration={0}", CommonClass.ConvertToSeconds((long)(duration / pts_rate))));
                            vorig = "a";
                        }
                    }
                    break;
                // For a video-only job without video, audio_stream is already -1, so without clips
                // SetTaskTimes added no input and this black source is input 0; setting
                // video_stream to 0 lets the mapping below pick 0:v:0 and SetCommonParams encode
                // it.
                case ConcatType.Video:
                    if (task.video_stream == -1)
                    {
                        cmdargv.Add("-f");
                        cmdargv.Add("lavfi");
                        cmdargv.Add("-i");
                        cmdargv.Add(string.Format("color=c=black:s={0}x{1}:r={2}:sar={0}/{1}:duration={3}",
                                task.out_reso_w, task.out_reso_h, Math.Abs(task.out_framerate - 0) > 0.000001 ? task.out_framerate :
                                (Math.Abs(task.in_framerate - 0) > 0.000001 ? task.in_framerate : 25), CommonClass.ConvertToSeconds(duration)));
                        task.video_stream = 0;
                    }
                    break;
                // The audio-only counterpart: a silent source becomes input 0, and since
                // audio_index stayed -1 the mapping below falls back to 0:a:0.
                case ConcatType.Audio:
                    if (task.audio_stream == -1)
                    {
                        cmdargv.Add("-f");
                        cmdargv.Add("lavfi");
                        cmdargv.Add("-i");
                        cmdargv.Add(string.Format("aevalsrc=0:duration={0}", CommonClass.ConvertToSeconds(duration)));
                        task.audio_stream = 0;
                    }
                    break;
            }

            // The generated video input follows the input_count real inputs, so its index is
            // input_count; both branches give that value, since input_count is at least 1 here.
            if (vorig != null && string.Compare(vorig, "v") == 0)
            {
                cmdargv.Add("-map");
                if (input_count > 1)
                {
                    arg = input_count + ":v:0";
                }
                else
                {
                    arg = "1:v:0";
                }
                cmdargv.Add(arg);
            }

            // With several inputs only the concat outputs [v] and [a] are mapped.
            if (!string.IsNullOrEmpty(filter_complex))
            {
                if (input_count > 1)
                {
                    if (task.video_stream != -1)
                    {
                        cmdargv.Add("-map");
                        cmdargv.Add("[v]");
                    }
                    if (task.audio_stream != -1)
                    {
                        cmdargv.Add("-map");
                        cmdargv.Add("[a]");
                    }
                }
                else
                {
                    if (task.video_stream != -1)
                    {
                        cmdargv.Add("-map");
                        // With one input, an unfiltered video stream leaves its '[0:v:N]' pad in
                        // temp_filter_complex, which this ':v:' test finds, and is mapped straight
                        // from the file; otherwise the chain's [v0] output is mapped.
                        if (!string.IsNullOrEmpty(temp_filter_complex) && temp_filter_complex.Contains(":v:"))
                        {
                            cmdargv.Add("0:v:" + task.video_stream);
                        }
                        else
                        {
                            cmdargv.Add("[v0]");
                        }
                    }
                    // With one input, an unfiltered audio stream adds nothing to
                    // temp_filter_complex, so an 'a' there can only come from the [a0] label of a
                    // built audio chain; without one the stream is mapped as 0:a:audio_index.
                    if (task.audio_stream != -1)
                    {
                        cmdargv.Add("-map");
                        if (vorig != null && string.Compare(vorig, "[a0]") == 0)
                        {
                            cmdargv.Add("[a0]");
                            cmdargv.Add("-shortest");
                        }
                        else if (string.IsNullOrEmpty(temp_filter_complex) || !temp_filter_complex.Contains("a"))
                        {
                            cmdargv.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "0:a:{0}", audio_index));
                        }
                        else
                        {
                            cmdargv.Add("[a0]");
                        }
                    }
                }
            }
            else
            {
                // Without filters, streams are mapped from input 0; an audio stream not found in
                // audioList falls back to the first audio stream.
                if (task.video_stream != -1)
                {
                    cmdargv.Add("-map");
                    cmdargv.Add("0:v:" + task.video_stream);
                }
                if (task.audio_stream != -1)
                {
                    cmdargv.Add("-map");
                    if (audio_index >= 0)
                    {
                        arg = string.Format(System.Globalization.CultureInfo.InvariantCulture, "0:a:{0}", audio_index);
                    }
                    else
                    {
                        arg = "0:a:0";
                    }
                    cmdargv.Add(arg);
                }
            }
            // The generated silent input is mapped after the file's video.
            if (vorig != null && string.Compare(vorig, "a") == 0)
            {
                cmdargv.Add("-map");
                if (input_count > 1)
                {
                    arg = input_count + ":a:0";
                }
                else
                {
                    arg = "1:a:0";
                }
                // audio_stream becomes 0 so SetCommonParams writes audio options instead of -an.
                task.audio_stream = 0;
                cmdargv.Add(arg);
            }
            // video_stream is set only after the mappings, so the generated video is not also
            // mapped as 0:v:0, and before SetCommonParams, so video options are written.
            if (vorig != null && string.Compare(vorig, "v") == 0)
            {
                task.video_stream = 0;
            }
            if (task != null)
            {
                SetCommonParams(task, cmdargv);
            }

            // -sn keeps subtitle streams out of the output when no subtitle stream or file is
            // chosen, or when sub_embedded_text is set.
            if ((task.subtitle_stream == -1 && (task.sub_info == null || string.IsNullOrEmpty(task.sub_info.subtitles_path))) || (task.sub_info != null && task.sub_info.sub_embedded_text))
            {
                cmdargv.Add("-sn");
            }

            return 0;
        }

        /// <summary>
        /// Writes the inputs and always returns 0.
        /// </summary>
        private int SetTaskTimes(List<string> cmdargv)
        {
            // With clips, each clip writes its own '-ss start -t length -i in_file' group, so
            // input i is clip i.
            if (_clip_time_list != null && _clip_time_list.Count > 0)
            {
                for (int i = 0; i < _clip_time_list.Count; i++)
                {
                    // A negative start leaves -ss out, so that clip is read from the beginning.
                    if (_clip_time_list[i].start_time >= 0)
                    {
                        cmdargv.Add("-ss");
                        cmdargv.Add(_clip_time_list[i].start_time.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    // A zero or negative length leaves -t out, so that clip runs to the end of the
                    // file.
                    if (_clip_time_list[i].clip_duration > 0)
                    {
                        cmdargv.Add("-t");
                        cmdargv.Add(_clip_time_list[i].clip_duration.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    cmdargv.Add("-i");
                    cmdargv.Add(_in_file);
                }
            }
            else
            {
                // Without clips, one -i is added only when a video or audio stream is kept;
                // otherwise no input is written here.
                if (_audio_stream != -1 || _video_stream != -1)
                {
                    // A VideoAndAudio job missing one stream reads the file only for _duration,
                    // the same length the generated lavfi source is given.
                    if (concat_type == ConcatType.VideoAndAudio)
                    {
                        if (_audio_stream == -1 || _video_stream == -1)
                        {
                            cmdargv.Add("-t");
                            cmdargv.Add("" + _duration);
                        }
                    }

                    cmdargv.Add("-i");
                    cmdargv.Add(_in_file);
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取音频流在音频列表中的位置
        /// </summary>
        /// <param name="task">转换任务</param>
        /// <param name="index">the position in audioList of the stream whose index in the file is audio_stream, or -1</param>
        public static void GetAudioIndex(ConvertTask task, out int index)
        {
            // audio_stream holds the stream's index in the file, while -map 0:a:N counts only
            // audio streams: an audioList with indexes 1 and 2 and audio_stream 2 gives 1. Null
            // entries are skipped, and a null list or no match gives -1.
            index = task.audioList == null ? -1 : task.audioList.FindIndex(s => s != null && s.index == task.audio_stream);
        }

        /// <summary>
        /// 拼接输入的滤镜
        /// </summary>
        /// <param name="task">转换任务</param>
        /// <param name="filter_complex">gets the input's video and audio chains, labelled [v&lt;i&gt;] and [a&lt;i&gt;], each ending in ';'</param>
        /// <param name="temp_filter_complex">gets the pads that the concat filter takes from this input, in order</param>
        /// <param name="input_index">the input's index on the command line</param>
        /// <param name="bvideo_and_audio">true for a single VideoAndAudio input with a video stream; the chains are the same</param>
        /// <returns>0, or -1 when a watermark image or subtitle file doesn't exist</returns>
        private int SetTaskComplexFilter(ConvertTask task, ref string filter_complex, ref string temp_filter_complex, int input_index, bool bvideo_and_audio = false)
        {
            // Numbers in filter strings use the invariant culture so a decimal comma never splits
            // a filter option.
            var ic = System.Globalization.CultureInfo.InvariantCulture;
            // Only a concat filter needs the pads of a stream that is not filtered.
            bool concat = task.clip_time_list != null && task.clip_time_list.Count > 1;
            // A clip's input is read from its start time (a negative one is not written).
            long start = task.clip_time_list != null && task.clip_time_list.Count > input_index ? Math.Max(0, task.clip_time_list[input_index].start_time) : 0;
            // The video chain applies its steps in this order: crop, colour, flips, transpose,
            // watermark overlay, text, subtitles, speed; vf holds the comma-separated steps of the
            // current chain.
            if (task.video_stream != -1)
            {
                var vf = new List<string>();
                if (!task.crop_rect.IsEmpty)
                {
                    vf.Add(string.Format(ic, "crop={0}:{1}:{2}:{3}", task.crop_rect.Width, task.crop_rect.Height, task.crop_rect.X, task.crop_rect.Y));
                }
                // Brightness 20, contrast -50 and saturation 0 give
                // eq=brightness=0.2:contrast=0.5:saturation=1.
                if (task.brightness != 0 || task.contrast != 0 || task.saturation != 0)
                {
                    // The settings are percentages: 0 leaves the picture unchanged.
                    vf.Add(string.Format(ic, "eq=brightness={0}:contrast={1}:saturation={2}", task.brightness / 100.0, 1 + task.contrast / 100.0, 1 + task.saturation / 100.0));
                }
                if (task.hflip)
                {
                    vf.Add("hflip");
                }
                if (task.vflip)
                {
                    vf.Add("vflip");
                }
                if (task.transpose != -1)
                {
                    vf.Add("transpose=" + task.transpose.ToString(ic));
                }
                // The chain reads stream video_stream of input input_index.
                string input = string.Format(ic, "[{0}:v:{1}]", input_index, task.video_stream);
                // A watermark adds a movie source scaled to Water_rect's size and labelled
                // [wm<i>]; filters already in vf are closed into a chain labelled [vw<i>] so the
                // overlay draws on the processed picture.
                if (!string.IsNullOrEmpty(task.warter_img_path))
                {
                    // A missing image file makes the method return -1, and GetCmdargv then returns
                    // null.
                    if (!File.Exists(task.warter_img_path))
                    {
                        return -1;
                    }
                    // For input 0 and a 120x40 watermark this writes movie='…',scale=120:40[wm0];
                    // with the path escaped.
                    filter_complex += string.Format(ic, "movie={0},scale={1}:{2}[wm{3}];", FilterEscape(task.warter_img_path), task.Water_rect.Width, task.Water_rect.Height, input_index);
                    if (vf.Count > 0)
                    {
                        filter_complex += input + string.Join(",", vf) + string.Format(ic, "[vw{0}];", input_index);
                        input = string.Format(ic, "[vw{0}]", input_index);
                        vf.Clear();
                    }
                    // Two pads before the step, e.g. [vw0][wm0]overlay=10:20 for Water_rect at
                    // 10,20, give overlay its main picture first and the watermark second.
                    input += string.Format(ic, "[wm{0}]", input_index);
                    vf.Add(string.Format(ic, "overlay={0}:{1}", task.Water_rect.X, task.Water_rect.Y));
                }
                if (task.list_water_text != null)
                {
                    foreach (VFDrawText text in task.list_water_text)
                    {
                        string x = text.x.ToString(ic);
                        string y = text.y.ToString(ic);
                        // Moving text uses expressions of the time t: left starts just off the
                        // right edge (x=w) and ends fully off the left (x=-tw), taking
                        // (w+tw)/speed seconds per pass before repeating; right, up and down are
                        // the mirrored cases. Other move types keep the fixed x and y.
                        switch (text.move_type)
                        {
                            case DrawTextMoveType.left:
                                x = string.Format(ic, "w-mod(t*{0},w+tw)", text.speed);
                                break;
                            case DrawTextMoveType.right:
                                x = string.Format(ic, "mod(t*{0},w+tw)-tw", text.speed);
                                break;
                            case DrawTextMoveType.up:
                                y = string.Format(ic, "h-mod(t*{0},h+th)", text.speed);
                                break;
                            case DrawTextMoveType.down:
                                y = string.Format(ic, "mod(t*{0},h+th)-th", text.speed);
                                break;
                        }
                        // expansion=none prints the text literally without expanding % sequences;
                        // every value goes through FilterEscape, and fontfile is added only when
                        // set.
                        vf.Add(string.Format(ic, "drawtext=expansion=none:text={0}:fontsize={1}:fontcolor={2}:x={3}:y={4}", FilterEscape(text.text), text.fontsize, FilterEscape(text.fontcolor), FilterEscape(x), FilterEscape(y))
                            + (string.IsNullOrEmpty(text.fontfile) ? "" : ":fontfile=" + FilterEscape(text.fontfile)));
                    }
                }
                string subtitles = null;
                // An external subtitle file takes precedence over an embedded subtitle stream; a
                // missing file makes the method return -1.
                if (task.sub_info != null && !string.IsNullOrEmpty(task.sub_info.subtitles_path))
                {
                    subtitles = task.sub_info.subtitles_path;
                    if (!File.Exists(subtitles))
                    {
                        return -1;
                    }
                    if (subtitles.IndexOfAny("\\':,;[]".ToCharArray()) >= 0)
                    {
                        // A path that the filter graph would have to escape is read from a plain
                        // copy, which the task's cleanup deletes.
                        if (string.IsNullOrEmpty(task.sub_temp_path))
                        {
                            // The copy gets a random hex name from a GUID plus the original
                            // extension, in the user's temp folder, and overwrites any file of
                            // that name.
                            task.sub_temp_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(subtitles));
                            File.Copy(subtitles, task.sub_temp_path, true);
                        }
                        subtitles = task.sub_temp_path;
                    }
                    // The style comes from the FontParam's fields, named as the ASS style's
                    // (pFontname is Fontname); the play resolution is left to the script.
                    object style = task.sub_info.subtitle_params;
                    // Every non-empty string field of FontParam except the pPlayRes ones becomes
                    // Name=value with the field name's first character dropped, joined by commas,
                    // so a pFontname holding Arial gives Fontname=Arial.
                    subtitles = "subtitles=" + FilterEscape(subtitles) + ":force_style=" + FilterEscape(string.Join(",", typeof(FontParam).GetFields()
                        .Where(f => f.FieldType == typeof(string) && !f.Name.StartsWith("pPlayRes") && !string.IsNullOrEmpty((string)f.GetValue(style)))
                        .Select(f => f.Name.Substring(1) + "=" + f.GetValue(style))));
                }
                else if (task.subtitle_stream != -1)
                {
                    // An embedded subtitle stream is burned in from the input file itself; si
                    // picks it by position among the subtitle streams.
                    subtitles = "subtitles=" + FilterEscape(task.in_file) + ":si=" + task.subtitle_stream.ToString(ic);
                }
                // For a clip whose start is 5000000, the step is setpts=PTS+5/TB, then the
                // subtitles, then setpts=PTS-STARTPTS so the clip again starts at 0.
                if (subtitles != null)
                {
                    // A clip starts at 0, so its subtitles are looked up at its time in the file.
                    vf.Add(start > 0 ? string.Format(ic, "setpts=PTS+{0}/TB,{1},setpts=PTS-STARTPTS", start / 1000000.0, subtitles) : subtitles);
                }
                // pts_rate 2 gives setpts=PTS/2, halving the timestamps so the picture plays twice
                // as fast; the audio chain uses the same factor with atempo.
                if (task.pts_rate != 1)
                {
                    vf.Add(string.Format(ic, "setpts=PTS/{0}", task.pts_rate));
                }
                // An unfiltered video stream adds only its pad to the concat inputs; a filtered
                // one gets a chain labelled [v<i>], which takes the pad's place, so input 1 with
                // hflip gives '[1:v:0]hflip[v1];' and pad [v1].
                if (vf.Count == 0)
                {
                    temp_filter_complex += input;
                }
                else
                {
                    filter_complex += input + string.Join(",", vf) + string.Format(ic, "[v{0}];", input_index);
                    temp_filter_complex += string.Format(ic, "[v{0}]", input_index);
                }
            }
            // The audio chain applies speed, then volume, then delay.
            if (task.audio_stream != -1)
            {
                var af = new List<string>();
                if (task.pts_rate != 1)
                {
                    af.Add(string.Format(ic, "atempo={0}", task.pts_rate));
                }
                if (task.volume != 100)
                {
                    af.Add(string.Format(ic, "volume={0}", task.volume / 100.0));
                }
                if (task.adelay != 0)
                {
                    // adelay is in milliseconds, for every channel.
                    af.Add(string.Format(ic, "adelay=delays={0}:all=1", task.adelay));
                }
                // An audio stream not found in audioList falls back to the input's first audio
                // stream.
                int audio_index;
                GetAudioIndex(task, out audio_index);
                string input = string.Format(ic, "[{0}:a:{1}]", input_index, Math.Max(audio_index, 0));
                // A filtered audio stream gets a chain labelled [a<i>].
                if (af.Count > 0)
                {
                    filter_complex += input + string.Join(",", af) + string.Format(ic, "[a{0}];", input_index);
                    temp_filter_complex += string.Format(ic, "[a{0}]", input_index);
                }
                else if (concat)
                {
                    // An unfiltered audio pad is named only for concat, because a single input
                    // maps the stream straight from the file.
                    temp_filter_complex += input;
                }
            }
            // Reached only when both chains were built.
            return 0;
        }

        /// <summary>
        /// Quotes a value for a filter option and escapes it for the filter graph, so that its
        /// ':', ',', ';', '[', ']', '\' and '\'' are read as text.
        /// </summary>
        private static string FilterEscape(string value)
        {
            // The escaping works on two levels: the quotes protect ':' inside the option value,
            // and the backslashes stop the graph parser from splitting on ',' ';' or '[' and from
            // stripping the quotes, so C:\a,b becomes \'C:\\a\,b\'. A null value throws.
            return System.Text.RegularExpressions.Regex.Replace("'" + value.Replace("'", "'\\''") + "'", @"[\\'\[\],;]", @"\$0");
        }

        /// <summary>
        /// 拼接3D转换命令
        /// </summary>
        /// <returns>0, or -1 when the input layout can't be read as a stereo pair (2D and anaglyph) or the output layout is not one the stereo3d filter writes</returns>
        private int Set3DParam(ConvertTask task, List<string> cmdargv)
        {
            // Returns -1 when the input layout can't be read as a stereo pair or the output layout
            // is not one the stereo3d filter writes.
            Info3D info = task.info_3D;
            // A task with no 3D settings, a plain 2D input, an anaglyph input or an arccr output
            // is refused before any argument is written.
            if (info == null || info.in_type == Type3D.d2 || info.in_type == Type3D.arcc || info.in_type == Type3D.arccr || info.out_type == Type3D.arccr)
            {
                return -1;
            }
            // The inputs come from SetTaskTimes, then the single -vf chain; SetCommonParams adds
            // the codec and audio options.
            SetTaskTimes(cmdargv);
            // The enum names of in_type and out_type are written as the stereo3d filter's input
            // and output layouts.
            cmdargv.Add("-vf");
            // Plain 2D keeps the left view.
            cmdargv.Add("stereo3d=" + info.in_type + ":" + (info.out_type == Type3D.d2 ? "ml" : info.out_type.ToString()));
            SetCommonParams(task, cmdargv);
            return 0;
        }

        /// <summary>
        /// 拼接转码命令
        /// </summary>
        /// <param name="task"></param>
        /// <param name="cmdargv"></param>
        /// <returns></returns>
        private int SetCommonParams(ConvertTask task, List<string> cmdargv)
        {
            string arg = null;
            // Video options are written only when a video stream is kept; an empty out_vcname
            // writes no video options at all, not even -vn.
            if (task.video_stream != -1)
            {
                if (!string.IsNullOrEmpty(task.out_vcname) && string.Compare(task.out_vcname, "copy") != 0)
                {
                    // qscale is overwritten here: 10 for libtheora and 0.01 for other codecs in
                    // high quality, otherwise 3 unless it is -1, which keeps bitrate mode; so on
                    // this path the default 6.0 never reaches -qscale.
                    if (task.highquality)
                    {
                        if (string.Compare(task.out_vcname, "libtheora") == 0)
                        {
                            task.qscale = 10;
                        }
                        else
                        {
                            task.qscale = 0.01;
                        }
                    }
                    else
                    {
                        if (task.qscale != -1)
                        {
                            task.qscale = 3;
                        }
                    }
                    string Threads = task.Threads;
                    // A frame larger than 1920x1080 on either side, in or out, or an .avs input
                    // uses half the processor count, so 8 cores give -threads 4; a single core
                    // keeps the Threads setting.
                    if (task.in_reso_h > 1080 || task.in_reso_w > 1920 || task.out_reso_h > 1080 || task.out_reso_w > 1920 || (string.Compare(Path.GetExtension(task.in_file), ".avs", true) == 0))
                    {
                        int processNum = Environment.ProcessorCount;
                        if (processNum >= 2)
                        {
                            Threads = (processNum / 2).ToString();
                        }
                    }
                    // A gif output writes no -vcodec and keeps pix_format as it was, leaving the
                    // encoder to ffmpeg's choice for the output file.
                    if (string.Compare(task.out_vcname, "gif") != 0)
                    {
                        // yuv420p is the default pixel format for every other encoder; dvvideo and
                        // mjpeg replace it below.
                        task.pix_format = "yuv420p";
                        if (!string.IsNullOrEmpty(task.out_vcname))
                        {
                            cmdargv.Add("-vcodec");

                            // divx5 is written as the mpeg4 encoder with the DX50 tag.
                            if (string.Compare(task.out_vcname, "divx5") == 0)
                            {
                                cmdargv.Add("mpeg4");
                                cmdargv.Add("-vtag");
                                cmdargv.Add("DX50");
                            }
                            else
                            {
                                cmdargv.Add(task.out_vcname);
                            }
                            // x264 gets a fixed preset plus the task's profile and level, then crf
                            // 1.0 in high quality or crf 23 otherwise; with qscale -1 no crf is
                            // written and the -b:v below sets the rate.
                            if (string.Compare(task.out_vcname, "libx264") == 0)
                            {
                                cmdargv.Add("-preset");
                                cmdargv.Add("veryfast");
                                cmdargv.Add("-profile:v");
                                cmdargv.Add(task.h264_profile);
                                cmdargv.Add("-level");
                                cmdargv.Add(task.h264_profile_level);
                                if (task.highquality)
                                {
                                    cmdargv.Add("-crf");
                                    cmdargv.Add("1.0");
                                }
                                else if (task.qscale >= 0)
                                {
                                    cmdargv.Add("-crf");
                                    cmdargv.Add("23");
                                }
                            }
                            else if (string.Compare(task.out_vcname, "libx265") == 0)
                            {
                                // x265 uses a faster preset and passes its crf through
                                // -x265-params: 4 in high quality, 28 otherwise, none in bitrate
                                // mode.
                                cmdargv.Add("-preset");
                                cmdargv.Add("ultrafast");

                                if (task.highquality)
                                {
                                    cmdargv.Add("-x265-params");
                                    cmdargv.Add("crf=4");
                                }
                                else if (task.qscale >= 0)
                                {
                                    cmdargv.Add("-x265-params");
                                    cmdargv.Add("crf=28");
                                }
                            }
                            else if (string.Compare(task.out_vcname, "libvpx") == 0)
                            {
                                // libvpx takes quantiser bounds instead of a scale and forces
                                // Threads to 16.
                                if (task.highquality)
                                {
                                    cmdargv.Add("-qmax");
                                    cmdargv.Add("6");
                                    cmdargv.Add("-qmin");
                                    cmdargv.Add("1");
                                }
                                else if (task.qscale >= 0)
                                {
                                    cmdargv.Add("-qmax");
                                    cmdargv.Add("15");
                                    cmdargv.Add("-qmin");
                                    cmdargv.Add("6");
                                }
                                Threads = "16";
                            }
                            else if (task.qscale >= 0)
                            {
                                // Other encoders take -qscale with the value chosen above: 3
                                // normally, 0.01 in high quality (10 for libtheora).
                                cmdargv.Add("-qscale");
                                cmdargv.Add(task.qscale.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                        }
                    }

                    // -threads 1
                    if (!string.IsNullOrEmpty(Threads))
                    {
                        // For libvpx the Threads value, 16 here, is written as -cpu-used rather
                        // than -threads.
                        if (string.Compare(task.out_vcname, "libvpx") == 0)
                        {
                            cmdargv.Add("-cpu-used");
                            cmdargv.Add(Threads);
                        }
                        else
                        {
                            cmdargv.Add("-threads");
                            cmdargv.Add(Threads);
                        }
                    }
                    // dvvideo at any rate other than 25 uses yuv411p and mjpeg uses yuvj420p; both
                    // replace the yuv420p set above.
                    if (string.Compare(task.out_vcname, "dvvideo") == 0)
                    {
                        if (task.out_framerate != 25)
                        {
                            task.pix_format = "yuv411p";
                        }
                    }
                    else if (string.Compare(task.out_vcname, "mjpeg") == 0)
                    {
                        task.pix_format = "yuvj420p";
                    }

                    // An output size still reading as 0 takes the input size through the setters,
                    // which round odd values down to even.
                    if (task.out_reso_h == 0 || task.out_reso_w == 0)
                    {
                        task.out_reso_w = task.in_reso_w;
                        task.out_reso_h = task.in_reso_h;
                    }
                    // -pix_fmt yuv420p
                    if (!string.IsNullOrEmpty(task.pix_format))
                    {
                        // The pixel format chosen above, or one set on the task for gif, is
                        // written when not empty.
                        cmdargv.Add("-pix_fmt");
                        cmdargv.Add(task.pix_format);
                    }
                    // -b:v 1230000
                    if (task.out_vbitrate != 0 && task.qscale < 0)
                    {
                        // The bitrate is written only in bitrate mode, when qscale is negative,
                        // and only when it is nonzero.
                        cmdargv.Add("-b:v");
                        cmdargv.Add(task.out_vbitrate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    // A rate of 0 keeps the source rate; rates up to 1.0 are written as 1.0, so
                    // 0.5 becomes 1.0.
                    if (Math.Abs(task.out_framerate - 0.0) > 0.000001)
                    {
                        // -r 23.98
                        cmdargv.Add("-r");
                        cmdargv.Add(task.out_framerate > 1.0 ? task.out_framerate.ToString(System.Globalization.CultureInfo.InvariantCulture) : "1.0");
                    }

                    if (task.out_reso_h != 0 && task.out_reso_w != 0)
                    {
                        // size or resolution
                        // -s: WxH
                        // -s 1280x720
                        cmdargv.Add("-s");
                        cmdargv.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}x{1}", task.out_reso_w, task.out_reso_h));// "-s 1280x720"
                        cmdargv.Add("-aspect");
                        cmdargv.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", task.out_reso_w, task.out_reso_h));
                    }
                }
                else if (!string.IsNullOrEmpty(task.out_vcname) && string.Compare(task.out_vcname, "copy") == 0)
                {
                    // Stream copy writes only -vcodec copy; size, rate and quality options are
                    // skipped.
                    cmdargv.Add("-vcodec");
                    cmdargv.Add(task.out_vcname);
                }
            }
            else
            {
                // not include video stream
                cmdargv.Add("-vn");
            }

            if (task.audio_stream != -1)
            {
                // Re-encoding also covers an empty out_acname: bitrate, sample rate and layout are
                // still written, with the codec left to ffmpeg.
                if (string.IsNullOrEmpty(task.out_acname) || task.out_acname.CompareTo("copy") != 0)
                {
                    if (!string.IsNullOrEmpty(task.out_acname))
                    {
                        cmdargv.Add("-acodec");
                        cmdargv.Add(task.out_acname);
                        // dca and aac get -strict -2, which lets ffmpeg use encoders marked
                        // experimental.
                        if (string.Compare(task.out_acname, "dca") == 0 || string.Compare(task.out_acname, "aac") == 0)
                        {
                            // -strict
                            cmdargv.Add("-strict");
                            // -2
                            cmdargv.Add("-2");
                        }
                    }
                    // The .m4r extension is compared case-sensitively, and such output is forced
                    // into the mp4 muxer.
                    if (string.Compare(Path.GetExtension(task.out_file), ".m4r") == 0)
                    {
                        cmdargv.Add("-f");
                        cmdargv.Add("mp4");
                    }

                    // audio bitrate
                    // -b:a 128000
                    if (task.out_abitrate <= 0)
                    {
                        // A bitrate of 0 or below is replaced in the task itself, so later reads
                        // see 128000.
                        task.out_abitrate = 128000;
                    }
                    cmdargv.Add("-b:a");
                    cmdargv.Add(task.out_abitrate.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // audio sample rate
                    // -ar 44100
                    if (task.out_samplerate == 0)
                    {
                        // Only exactly 0 is defaulted, and the default is stored in the task.
                        task.out_samplerate = 44100;
                    }
                    cmdargv.Add("-ar");
                    cmdargv.Add(task.out_samplerate.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    cmdargv.Add("-channel_layout");
                    // An empty layout is sent as stereo but not stored in the task.
                    if (string.IsNullOrEmpty(task.out_channel_layout))
                    {
                        arg = "stereo";
                    }
                    else
                    {
                        arg = task.out_channel_layout;
                    }
                    cmdargv.Add(arg);
                }
                else if (!string.IsNullOrEmpty(task.out_acname))
                {
                    // Audio stream copy writes only -acodec copy, without bitrate, rate or layout.
                    cmdargv.Add("-acodec");
                    cmdargv.Add(task.out_acname);
                }
            }
            else
            {
                // -an is written when no audio stream is kept, including audio dropped for a
                // video-only job.
                cmdargv.Add("-an");
            }
            return 0;
        }        
    }
}
