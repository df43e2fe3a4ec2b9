/*
 * Static helpers for an FFmpeg-based converter: merging a video with an external audio track,
 * deciding per task whether a merge can stream-copy or must re-encode, MediaInfo queries, pixel
 * and colour arithmetic, time formatting, Windows interop and one-time native library setup.
 * ContactVideoAndAudio clones the task and may first re-encode the video alone into a temp file.
 * It then runs a second conversion that copies that video and adds the audio, feeding progress
 * through SetContactVideoAndAudio_ConvertProgress. That forwarder reads the static fields
 * video_finish, video_audio_ratio, used_time and caller_progress_event, which the merge sets
 * before each pass. CheckMergeVideosAudiosState combines the per-task checks with time-base and
 * profile comparisons across a list, then writes "copy" into codec names that need no re-encode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using Apowersoft.Utils;
using System.Threading;
using System.IO;
using System.Drawing;

using Apowersoft.Infrastructure.Extension;

using System.Globalization;
using Apowersoft.Utils.ID3;

namespace SyvaVo.Media.FFMpeg
{
    public partial class CommonClass
    {
        /// <summary>
        /// Fixed-point precision for the CCIR conversions below: coefficients carry 10 fractional
        /// bits, so 1.0 is 1024, and ONE_HALF (512) is the rounding term added before the final
        /// shift.
        /// </summary>
        public const int SCALEBITS = 10;
        public const int ONE_HALF = 1 << (SCALEBITS - 1);

        internal static bool bb = false;

        /// <summary>
        /// Progress state shared by ContactVideoAndAudio and its static forwarder. video_finish
        /// picks which part of the progress scale an event maps to, video_audio_ratio is the share
        /// given to the second (audio) pass, and used_time keeps the first pass's elapsed time so
        /// the second pass can continue counting from it.
        /// </summary>
        private static bool video_finish = false;
        private static double video_audio_ratio = 0.5;
        private static long used_time = 0;
        /// <summary>
        /// 合并视频和音频
        /// </summary>
        /// <param name="task1">转换任务</param>
        /// <param name="VideoConvertProgressEvent">转换进度事件</param>
        /// <param name="vc">转换对象</param>
        /// <param name="bconvert">是否转码</param>
        public static int ContactVideoAndAudio(ConvertTask task1, VideoProgressEventHandler VideoConvertProgressEvent, ref VideoConvert vc, bool bconvert = true)
        {
            // Returns -1 before anything is touched when the task is null, has no video stream,
            // lacks an external audio path or has no positive duration. No progress event is
            // raised on these early exits.
            if (null == task1)
            {
                return -1;
            }
            if (-1 == task1.video_stream)
            {
                return -1;
            }

            if (null == task1.external_audioinfo || string.IsNullOrEmpty(task1.external_audioinfo.audio_path) || task1.duration <= 0)
            {
                return -1;
            }
            int iret = 0;
                        
            // Work on a deep copy so the caller's task keeps its settings; the passes below
            // rewrite out_file, convert_type, streams and codec names on the copy.
            var task = task1.DeepClone<ConvertTask>();
            if (true == bconvert) //音视频合并+转换格式等操作
            {
                // The output name must contain a dot, and its last part becomes the temp file's
                // extension; a name such as "movie" yields one element and returns -1.
                var arr = task.out_file.Split(new char[] { '.' });
                if (null == arr || arr.Length <= 1)
                {
                    return -1;
                }
                string orig_out_file = task.out_file ?? "";

                long duration = 0;
                string out_video_file = null;
                string dir = null;
                // Decides whether the video must be re-encoded before merging, for example when
                // clips, cropping, colour filters, a frame-rate or size change or a different
                // target codec apply.
                bool bvideoconvert = CheckMergeVideoConvertState(task);
                if (true == bvideoconvert)
                {
                    // First pass: encode the video alone (audio_stream -1) into a "temp" folder
                    // beside the output, as temp.<ext>, through the normal conversion type.
                    var filetype = arr[arr.Length - 1];
                    dir = Path.Combine(Path.GetDirectoryName(task.out_file), "temp");
                    if(!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    out_video_file = Path.Combine(dir, "temp." + filetype);
                    task.audio_stream = -1;
                    video_finish = false;
                    task.convert_type = ConvertType.Normal;
                    task.out_file = out_video_file;
                    // The video length used to weight progress is the sum of the clip durations
                    // when clips exist, since only those parts are encoded; otherwise it is the
                    // whole duration.
                    if (null == task.clip_time_list || 0 == task.clip_time_list.Count)
                    {
                        duration = task.duration;
                    }
                    else
                    {
                        for (int i = 0; i < task.clip_time_list.Count; i++)
                        {
                            duration += task.clip_time_list[i].clip_duration;
                        }
                    }
                    // Share of the progress bar given to the second pass. A 60 s video with 20 s
                    // of audio gives 20 / 80 = 0.25, so the first pass fills 75%. When the audio
                    // is longer than the video, the split is fixed at 0.5.
                    if (task.external_audioinfo.duration > duration)
                    {
                        video_audio_ratio = 0.5;
                    }
                    else
                    {
                        video_audio_ratio = (double)task.external_audioinfo.duration / (duration + task.external_audioinfo.duration);
                    }
                    vc = new VideoConvert();
                    // caller_progress_event holds the caller's handler for the static progress
                    // forwarder. Because it is static, two merges running at the same time would
                    // overwrite each other's handler and ratio.
                    caller_progress_event = VideoConvertProgressEvent;
                    vc.VideoConvertProgressEvent += SetContactVideoAndAudio_ConvertProgress;
                    vc.ResourceCleanupRegister(task);

                    // The temp file is measured and read right after this call, so the code relies
                    // on the call returning only once the first pass has ended. video_finish then
                    // switches the forwarder to the second part of the scale.
                    iret = vc.VideoConvertInit(task);
                    video_finish = true;
                    // A stopped first pass ends the whole merge: progress is pushed to 100%
                    // through the forwarder and 0 is returned without running the audio pass.
                    if (null == vc || vc.ConvertState == Taskstate.TASK_STOP)
                    {
                        SetContactVideoAndAudio_ConvertProgress(new Progress_EventData() { duration = 1.0, currentTime = 1.0 }, null);
                        return 0;
                    }
                    if (null == vc)
                    {
                        return 0;
                    }
                }
                else
                {
                    // No video re-encode: the second pass reads the original input, and a ratio of
                    // 1.0 makes the forwarder pass its progress through unchanged (currentTime * 1
                    // + duration * 0).
                    out_video_file = task.in_file;
                    video_finish = true;
                    video_audio_ratio = 1.0;
                }

                // Second pass: a fresh clone reads the video chosen above and copies its video
                // stream. Clips and subtitles are cleared so this pass only joins streams, and
                // external_audioinfo stays on the clone.
                task.out_file = orig_out_file;
                task.convert_type = ConvertType.ContactVideoandAudio;
                var task2 = task.DeepClone<ConvertTask>();
                if(null == task2)
                {
                    return -1;
                }
                task2.convert_type = ConvertType.ContactVideoandAudio;
                // Duration is re-read, in microseconds, from the file this pass actually reads,
                // because after clipping the temp file's length can differ from the task's
                // duration.
                duration = CommonClass.GetMediaDuration(out_video_file, false);
                task2.duration = duration;
                task2.in_file = out_video_file;
                task2.out_vcname = "copy";
                if (null != task2.clip_time_list)
                {
                    task2.clip_time_list.Clear();
                }
                task2.subtitle_stream = -1;
                task2.sub_info = null;
                if (null != task2.subList)
                {
                    task2.subList.Clear();
                    task2.subList = null;
                }

                task2.audio_stream = 0;
                task2.out_file = orig_out_file;
                if(true == bvideoconvert)
                {
                    if (null == vc || vc.ConvertState == Taskstate.TASK_STOP)
                    {
                        SetContactVideoAndAudio_ConvertProgress(new Progress_EventData() { duration = 1.0, currentTime = 1.0 }, null);
                        return 0;
                    }
                    if (null == vc)
                    {
                        return 0;
                    }
                }
                
                // A new converter replaces vc, so the caller's ref ends up holding the converter
                // of the latest pass.
                vc = new VideoConvert();
                caller_progress_event = VideoConvertProgressEvent;
                vc.VideoConvertProgressEvent += SetContactVideoAndAudio_ConvertProgress;
                vc.ResourceCleanupRegister(task2);
                
	            iret = vc.VideoConvertInit(task2);
                // Resets the flag for the next merge and removes the temp folder with everything
                // in it. Directory.Exists returns false for the null dir of the no-re-encode path,
                // so nothing is deleted there.
                video_finish = false;
                if(Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                
            }
            else
            {
                // With bconvert false, the re-encode decision is skipped and both tracks are
                // stream-copied in one pass.
                iret = CommonClass.ContactVideoAndAudioNoConvert(task, VideoConvertProgressEvent, ref vc);
            }
            // Final event for both branches: 100% with TASK_FINISH when iret is zero or more,
            // TASK_ERROR otherwise. The early -1 returns above never reach it.
            VideoConvertProgressEvent(new Progress_EventData() { currentTime = 1, duration = 1, taskstate = iret >= 0 ? Taskstate.TASK_FINISH : Taskstate.TASK_ERROR, remaining_time = 0, elapsed_time = 0 }, null);
            return iret;
        }

        private static VideoProgressEventHandler caller_progress_event;
        /// <summary>
        /// Maps one pass's progress onto a single scale for the caller. In the first pass
        /// (video_finish false) currentTime is scaled by 1 - ratio, and remaining time is stretched
        /// to cover both passes: ratio 0.25, elapsed 30, remaining 30 gives 60 / 0.75 - 30 = 50. In
        /// the second pass the value is offset by the first pass's share: halfway at ratio 0.25
        /// gives 0.5·0.25 + 0.75 = 0.875 of duration, and used_time is added to elapsed. Events
        /// with non-positive duration or negative time are dropped.
        /// </summary>
        private static void SetContactVideoAndAudio_ConvertProgress(Progress_EventData data, EventArgs e)
        {
            if (data.duration > 0 && data.currentTime >= 0 && null != caller_progress_event && false == video_finish)
            {
                caller_progress_event(new Progress_EventData() { currentTime = data.currentTime * (1 - video_audio_ratio), duration = data.duration, taskstate = Taskstate.TASK_PROCESS, elapsed_time = data.elapsed_time, remaining_time = (long)((data.elapsed_time + data.remaining_time) / (1 - video_audio_ratio)) - data.elapsed_time }, null);
                // Last elapsed time of the first pass, added to the second pass's elapsed time
                // below.
                used_time = data.elapsed_time;
            }

            if (data.duration > 0 && data.currentTime >= 0 && null != caller_progress_event && true == video_finish)
            {
                caller_progress_event(new Progress_EventData() { currentTime = data.currentTime * video_audio_ratio + data.duration * (1 - video_audio_ratio), duration = data.duration, taskstate = Taskstate.TASK_PROCESS, elapsed_time = used_time + data.elapsed_time, remaining_time = data.remaining_time }, null);
            }
        }

        /// <summary>
        /// Single-pass forwarder: it passes currentTime and duration through unchanged, only while
        /// video_finish is false, and without elapsed or remaining time.
        /// </summary>
        private static void SetContactVideoAndAudioNoConvert_ConvertProgress(Progress_EventData data, EventArgs e)
        {
            if (data.duration > 0 && data.currentTime >= 0 && null != caller_progress_event && false == video_finish)
            {
                caller_progress_event(new Progress_EventData() { currentTime = data.currentTime, duration = data.duration, taskstate = Taskstate.TASK_PROCESS }, null);
            }
        }
        /// <summary>
        /// Prepares the given task (the clone from ContactVideoAndAudio) for one stream-copy pass.
        /// Both codecs are set to "copy", duration is re-read from the input in microseconds, clips
        /// and subtitles are cleared and audio_stream is set to 0. The new converter goes back
        /// through vc, and its init result is returned.
        /// </summary>
        private static int ContactVideoAndAudioNoConvert(ConvertTask task, VideoProgressEventHandler VideoConvertProgressEvent, ref VideoConvert vc)
        {
            task.convert_type = ConvertType.ContactVideoandAudio;

            task.duration = CommonClass.GetMediaDuration(task.in_file, false);
            task.out_vcname = "copy";
            task.out_acname = "copy";
            task.volume = 256;
            if (null != task.clip_time_list)
            {
                task.clip_time_list.Clear();
            }
            task.subtitle_stream = -1;
            task.sub_info = null;
            if (null != task.subList)
            {
                task.subList.Clear();
                task.subList = null;
            }

            task.audio_stream = 0;
            vc = new VideoConvert();
            caller_progress_event = VideoConvertProgressEvent;
            vc.VideoConvertProgressEvent += new VideoProgressEventHandler(SetContactVideoAndAudioNoConvert_ConvertProgress);
            vc.ResourceCleanupRegister(task);
            return vc.VideoConvertInit(task);
        }
        /// <summary>
        /// 为输出文件写入音频标签信息
        /// </summary>
        /// <param name="task"></param>
        internal static bool AddAudioTagInfo(ConvertTask task, double duration)
        {
            // When there is no output file there is nothing to tag, and this still counts as
            // success; only a missing tag on the input returns false.
            if (File.Exists(task.out_file))
            {
                //获取输入文件的标签信息
                ID3Tag tag = Tag.GetTag(task.in_file, true);
                if (null != tag)
                {
                    // Only the settings the task actually specifies replace the copied tag values.
                    // out_abitrate is divided by 1000, so 128000 is stored as 128.
                    if (0 < task.out_abitrate)
                    {
                        tag.AudioBitrate = task.out_abitrate / 1000;
                    }
                    if(!string.IsNullOrWhiteSpace(task.out_channel_layout))
                    {
                        // The layout string is turned into a channel count through libavutil; for
                        // example, "stereo" gives 2.
                        tag.AudioChannels = AVUtil.av_get_channel_layout_nb_channels(AVUtil.av_get_channel_layout(task.out_channel_layout));
                    }
                    
                    if (0 < task.out_samplerate)
                    {
                        tag.AudioSampleRate = task.out_samplerate;
                    }
                    if(duration > 0)
                    {
                        tag.AudioDuration = duration;
                    }
                    // The tag read from the input, with its output-specific fields replaced, is
                    // written onto the output file.
                    Tag.SaveTag(task.out_file, tag);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取媒体信息
        /// </summary>
        /// <param name="media_path">媒体路径</param>
        /// <returns>返回媒体信息</returns>
        public static string GetMediaInformation(string media_path)
        {
            //媒体信息的对象实例
            string retInfo = null;
            // Each call opens the file anew, takes the full text report from Inform and closes it
            // again.
            var mi = new MediaInfo();
            mi.Open(media_path);
            //获取媒体信息
            retInfo = mi.Inform();
            mi.Close();
            return retInfo;
        }

        /// <summary>
        /// 获取图片格式
        /// </summary>
        /// <param name="pic_path">图片路径</param>
        /// <returns>返回图片格式</returns>
        public static string GetPictureFormat(string pic_path)
        {
            var mi = new MediaInfo();
            mi.Open(pic_path);
            // Format of the general stream at index 0, that is, the container or image format as
            // MediaInfo names it.
            string format = mi.Get(StreamKind.General, 0, "Format");
            mi.Close();
            return format;
        }

        /// <summary>
        /// 获取媒体时长
        /// </summary>
        /// <param name="path">媒体路径</param>
        /// <param name="bvideo">true for the first video stream's duration, false for the whole file's</param>
        /// <returns>the duration in microseconds, or -1 when it can't be read</returns>
        public static long GetMediaDuration(string path, bool bvideo)
        {
            var mi = new MediaInfo();
            mi.Open(path);
            // MediaInfo gives milliseconds.
            string ms = mi.Get(bvideo ? StreamKind.Video : StreamKind.General, 0, "Duration");
            mi.Close();
            double value;
            // Parsed with the invariant culture so a "." decimal point works under any system
            // locale; an empty or missing value returns -1. Example: "1234.5" ms becomes 1234500
            // µs.
            if (!double.TryParse(ms, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return -1;
            }
            return (long)(value * 1000);
        }

        /// <summary>
        /// 用户设置文件搜索路径
        /// </summary>
        /// <param name="lpName">环境变量的名称</param>
        /// <param name="pathValue">环境变量新增值</param>
        /// <returns>返回值类型</returns>
        public static bool SetPath(string lpName, string pathValue)
        {
            bool value = false;
            // Only the machine-level variable is read and written, which needs administrator
            // rights. When the path is not found, pathValue is appended as a new ';' entry.
            string oldValue = Environment.GetEnvironmentVariable(lpName, EnvironmentVariableTarget.Machine);

            if (oldValue != null)
            {
                var oldValueArray = oldValue.Split(';');

                // Each ';' entry is compared exactly and case-sensitively. A match means the path
                // is already present, and nothing is written.
                foreach (var oldPath in oldValueArray)
                {
                    if (oldPath == pathValue)
                    {
                        value = true;
                    }
                }
            }

            if (!value)
            {
                Environment.SetEnvironmentVariable(lpName, string.IsNullOrEmpty(oldValue) ? pathValue : oldValue + ";" + pathValue, EnvironmentVariableTarget.Machine);
            }

            // True when the path was appended, false when it was already listed.
            return !value;
        }

        /// <summary>
        /// 获取ARGB色彩模式中每种颜色的数值
        /// </summary>
        /// <param name="r">红色的变量值</param>
        /// <param name="g">绿色的变量值</param>
        /// <param name="b">蓝色的变量值</param>
        /// <param name="a">透明的变量值</param>
        /// <param name="s">指针，它指向要读取流信息数据</param>
        public static void RGBA_IN(ref int r, ref int g, ref int b, ref int a, IntPtr s)//u_int32_t
        {
            uint v;

            // The 32-bit word is read in native byte order and split with alpha in the top byte:
            // 0x80FF0000 gives a = 128, r = 255, g = 0, b = 0.
            v = (uint)Marshal.ReadInt32(s);
            a = (int)((v >> 24) & 0xff);
            r = (int)((v >> 16) & 0xff);
            g = (int)((v >> 8) & 0xff);
            b = (int)((v >> 0) & 0xff);
        }

        /// <summary>
        /// ALPHA预混色
        /// </summary>
        /// <param name="a">alpha通道数据</param>
        /// <param name="oldp">原有像素数据</param>
        /// <param name="newp">新的像素数据</param>
        /// <param name="s">移动位数</param>
        /// <returns></returns>
        public static byte ALPHA_BLEND(int a, byte oldp, int newp, int s)//u_int32_t
        {
            // Mixes old and new by alpha 0..255. newp may be scaled up by 2^s, so oldp is shifted
            // by s and the total is divided by 255 << s. With s = 0, a = 128, oldp = 0 and newp =
            // 255, the result is 255·128 / 255 = 128. a = 0 keeps oldp, and a = 255 gives newp.
            return (byte)(((oldp << s) * (255 - a) + newp * a) / (255 << s));
        }

        /// <summary>
        /// 获取YUV色彩模式下每种颜色的值
        /// </summary>
        /// <param name="y">亮度分量的变量值</param>
        /// <param name="u">色度分量的变量值</param>
        /// <param name="v">饱和度分量的变量值</param>
        /// <param name="a">透明分量的变量值</param>
        /// <param name="s">指针，它指向要读取流信息数据</param>
        /// <param name="pal">调色板</param>
        public static void YUVA_IN(out int y, out int u, out int v, out int a, IntPtr s, IntPtr pal)//u_int32_t
        {
            uint p;

            // s points at a one-byte palette index, and the palette holds 4-byte entries. Index 3
            // reads the word at pal + 12, which is then split into A, Y, U and V from the high
            // byte to the low.
            p = (uint)Marshal.ReadInt32(pal, Marshal.ReadByte(s) * 4);
            a = (int)((p >> 24) & 0xff);
            y = (int)((p >> 16) & 0xff);
            u = (int)((p >> 8) & 0xff);
            v = (int)((p >> 0) & 0xff);
        }

        /// <summary>
        /// 写入YAUV
        /// </summary>
        /// <param name="d">目标地址</param>
        /// <param name="y">亮度分量的值</param>
        /// <param name="v">饱和度分量的值</param>
        /// <param name="u">色度分量的值</param>
        /// <param name="a">透明通道分量的值</param>
        public static void YUVA_OUT(IntPtr d, int y, int u, int v, int a)//u_int32_t
        {
            // Packs the four components into one native int with A in the top byte. Each component
            // must fit in 0..255, or it spills into the neighbouring byte.
            Marshal.WriteInt32(d, (a << 24) | (y << 16) | (u << 8) | v);
        }

        public static int FIX(double x)
        {
            // Converts a coefficient to fixed point, rounding to nearest: FIX(0.5) = 512 and
            // FIX(0.299) = 306.
            return (int)((x) * (1 << SCALEBITS) + 0.5);
        }

        public static int RGB_TO_Y_CCIR(int r, int g, int b)
        {
            // Full-range RGB to studio-range luma: the coefficients are scaled by 219/255 and 16
            // is added. Black (0,0,0) gives (16384 + 512) >> 10 = 16, and white (255,255,255)
            // gives (879·255 + 16896) >> 10 = 235.
            return ((FIX(0.299 * 219.0 / 255.0) * (r) + FIX(0.587 * 219.0 / 255.0) * (g) +
                                      FIX(0.114 * 219.0 / 255.0) * (b) + ((16) << (SCALEBITS)) + (ONE_HALF)) >>
                                     (SCALEBITS));
        }
        public static int RGB_TO_U_CCIR(int r1, int g1, int b1, int shift)
        {
            // Chroma with 224/255 scaling, centred at 128. r1, g1 and b1 may be sums of 2^shift
            // pixels, which the extra shift divides out. The three coefficients (-152, -298, +450)
            // cancel for grey, so any grey input gives 128.
            return ((-FIX(0.16874 * 224.0 / 255.0) * r1 -
                                     FIX(0.33126 * 224.0 / 255.0) * g1 +
                                     FIX(0.50000 * 224.0 / 255.0) * b1 + (ONE_HALF << shift) - 1) >>
                                    (SCALEBITS + shift)) + 128;
        }
        public static int RGB_TO_V_CCIR(int r1, int g1, int b1, int shift)
        {
            // Same form as RGB_TO_U_CCIR, with coefficients 450, 377 and 73, which also cancel for
            // grey and give 128.
            return ((FIX(0.50000 * 224.0 / 255.0) * r1 - FIX(0.41869 * 224.0 / 255.0) * g1 -
                                     FIX(0.08131 * 224.0 / 255.0) * b1 + (ONE_HALF << shift) - 1) >>
                                    (SCALEBITS + shift)) + 128;
        }

        /// <summary>
        /// 微秒转换为时间字符串
        /// </summary>
        /// <param name="microseconds">微秒</param>
        /// <returns>格式为 时:分:秒.毫秒</returns>
        public static string ConvertMicrosecondsToTime(long microseconds)
        {
            // Negative input gives an empty string. 3723456789 µs is 3723 s, which gives
            // "01:02:03.456". Hours do not wrap at 24, and sub-millisecond digits are dropped
            // rather than rounded.
            if (microseconds < 0)
            {
                return "";
            }
            long seconds = microseconds / 1000000;
            return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", seconds / 3600, seconds % 3600 / 60, seconds % 60, microseconds % 1000000 / 1000);
        }

        /// <summary>
        /// 毫秒转换为时间字符串
        /// </summary>
        /// <param name="millisecond">毫秒</param>
        /// <returns>格式为 时:分:秒.毫秒</returns>
        public static string ConvertMillisecondToTime(long millisecond)
        {
            if (millisecond < 0)
            {
                return "";
            }
            // Same layout from milliseconds: 3723456 gives "01:02:03.456".
            long seconds = millisecond / 1000;
            return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", seconds / 3600, seconds % 3600 / 60, seconds % 60, millisecond % 1000);
        }

        /// <summary>
        /// 微秒转换为秒数字符串
        /// </summary>
        /// <param name="microseconds">微秒</param>
        /// <returns>格式为 秒.毫秒</returns>
        public static string ConvertToSeconds(long microseconds)
        {
            if (microseconds < 0)
            {
                return "";
            }
            // Seconds are not split into minutes: 61234567 µs gives "61.234", and 1500000 gives
            // "1.500".
            long seconds = microseconds / 1000000;
            return "" + seconds + "." + (microseconds % 1000000 / 1000).ToString("D3");
        }

        /// <summary>
        /// 取模（结果为非负数）
        /// </summary>
        public static int compute_mod(int a, int b)
        {
            // The result is in [0, b) for any negative a when b > 0: compute_mod(-1, 5) = 4 and
            // compute_mod(-5, 5) = 0.
            return a < 0 ? (a % b + b) % b : a % b;
        }

        /// <summary>
        /// 四舍五入取整
        /// </summary>
        public static long rint(double x)
        {
            // Rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3, whereas Math.Round's
            // default rounds 2.5 to 2.
            return x >= 0 ? (long)(x + 0.5) : (long)(x - 0.5);
        }

        /// <summary>
        /// 复制同名属性的值
        /// </summary>
        /// <param name="origin">源对象</param>
        /// <param name="target">目标对象</param>
        /// <returns></returns>
        public static int CopyValue(object origin, object target)
        {
            // Copies each public property of origin onto a writable public property of the same
            // name on target. Names are matched exactly and types are not checked, so SetValue
            // throws on a type mismatch. Properties found on only one side are ignored, and the
            // result is always 0.
            PropertyInfo[] target_props = target.GetType().GetProperties();
            PropertyInfo[] origin_props = origin.GetType().GetProperties();
            for (int i = 0; i < origin_props.Length; i++)
            {
                for (int j = 0; j < target_props.Length; j++)
                {
                    if (origin_props[i].Name == target_props[j].Name && target_props[j].CanWrite)
                    {
                        target_props[j].SetValue(target, origin_props[i].GetValue(origin, null), null);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 比较两个浮点数
        /// </summary>
        /// <returns>相等返回0，d1小于d2返回-1，否则返回1</returns>
        public static int CompareDouble(double d1, double d2)
        {
            // Values within 0.00001 count as equal. Past that check |diff| exceeds the precision,
            // so diff < precision only holds when diff is below -0.00001. CompareDouble(1.0, 1.1)
            // gives -1, and CompareDouble(1.0, 1.000001) gives 0.
            double precision = 0.00001;
            double diff = d1 - d2;
            if (Math.Abs(diff) <= precision)
            {
                return 0;
            }
            if (diff < precision)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 裁剪图像
        /// </summary>
        public static int CropAVPicture(ref AVPicture src_pic, ref AVPicture dst_pic, int left, int top, int width, int height, AVPixelFormat pix_fmt)
        {
            // Only plane 0 is copied, so this suits packed pixel formats. pixel_size is the line
            // size of a one-pixel row, that is, bytes per pixel, and each destination row of width
            // pixels is written at that tight stride. For RGB24 with left 10 and top 5, the first
            // copied row starts at src + 5·src_linesize + 30. The crop must lie inside the source,
            // and the destination must hold height such rows.
            int pixel_size = AVUtil.av_image_get_linesize(pix_fmt, 1, 0);
            int src_linesize = src_pic.linesize[0];
            int dst_linesize = AVUtil.av_image_get_linesize(pix_fmt, width, 0);
            for (int y = top; y < top + height; y++)
            {
                IntPtr src = (IntPtr)src_pic.data[0] + src_linesize * y + pixel_size * left;
                CopyMemory((IntPtr)dst_pic.data[0] + dst_linesize * (y - top), src, dst_linesize);
            }
            return 0;
        }

        /// <summary>
        /// 根据宽高比计算居中的裁剪区域
        /// </summary>
        public static int GetCropRect(ref Rectangle rect, int scr_width, int scr_height, double aspect_ratio)
        {
            // A zero width, height or ratio returns -1 and leaves rect unchanged.
            if (scr_width == 0 || scr_height == 0 || aspect_ratio == 0)
            {
                return -1;
            }
            int height = scr_height;
            // Full height is tried first; if the matching width is too wide, full width is used
            // with a derived height. Both sizes are forced even with & ~1. At 1920x1080 and 4/3
            // this gives 1440 wide at x 240. At 2.39 the width of 2580 is too wide, so the height
            // becomes 802 and y = 139.
            int width = (int)rint(height * aspect_ratio) & ~1;
            if (width > scr_width)
            {
                width = scr_width;
                height = (int)rint(width / aspect_ratio) & ~1;
            }
            int x = (scr_width - width) / 2;
            int y = (scr_height - height) / 2;
            rect.X = x;
            rect.Y = y;
            // Each dimension is kept at least 1 pixel, in case forcing an even size reduced it to
            // 0.
            rect.Width = FFMAX<int>(width, 1);
            rect.Height = FFMAX<int>(height, 1);
            return 0;
        }

        /// <summary>
        /// 是否为图片字幕
        /// </summary>
        internal static bool IS_SUBTITLE_BITMAP(AVCodecID id)
        {
            // True only for the four image-based subtitle codecs listed; text subtitle codecs give
            // false.
            if (id == AVCodecID.AV_CODEC_ID_DVB_SUBTITLE ||
                id == AVCodecID.AV_CODEC_ID_DVD_SUBTITLE ||
                id == AVCodecID.AV_CODEC_ID_XSUB ||
                id == AVCodecID.AV_CODEC_ID_HDMV_PGS_SUBTITLE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据编码器名称获取编码ID
        /// </summary>
        /// <param name="codec_name">编码器名称</param>
        /// <returns></returns>
        public static AVCodecID GetCodecIDbyName(string codec_name)
        {
            // Maps encoder names to the codec they produce, so several names (mpeg4, libxvid,
            // divx5) share one ID. Null, blank, "copy" and any unlisted name give
            // AV_CODEC_ID_NONE, which differs from any real source codec ID in the merge checks
            // below.
            if (string.IsNullOrWhiteSpace(codec_name))
            {
                return AVCodecID.AV_CODEC_ID_NONE;
            }
            switch (codec_name)
            {
                case "libx264":
                    return AVCodecID.AV_CODEC_ID_H264;
                case "mpeg4":
                    return AVCodecID.AV_CODEC_ID_MPEG4;
                case "aac":
                    return AVCodecID.AV_CODEC_ID_AAC;
                case "mp3":
                    return AVCodecID.AV_CODEC_ID_MP3;
                case "ac3":
                    return AVCodecID.AV_CODEC_ID_AC3;
                case "libxvid":
                    return AVCodecID.AV_CODEC_ID_MPEG4;
                case "divx5":
                    return AVCodecID.AV_CODEC_ID_MPEG4;
                case "wmv2":
                    return AVCodecID.AV_CODEC_ID_WMV2;
                case "wmav2":
                    return AVCodecID.AV_CODEC_ID_WMAV2;
                case "wmav1":
                    return AVCodecID.AV_CODEC_ID_WMAV1;
                case "libx265":
                    return AVCodecID.AV_CODEC_ID_HEVC;
                case "h263":
                    return AVCodecID.AV_CODEC_ID_H263;
                case "libopencore_amrnb":
                    return AVCodecID.AV_CODEC_ID_AMR_NB;
                case "flv":
                    return AVCodecID.AV_CODEC_ID_FLV1;
                case "libvpx":
                    return AVCodecID.AV_CODEC_ID_VP8;
                case "libvorbis":
                    return AVCodecID.AV_CODEC_ID_VORBIS;
                case "msmpeg4":
                    return AVCodecID.AV_CODEC_ID_MSMPEG4V3;
                case "dvvideo":
                    return AVCodecID.AV_CODEC_ID_DVVIDEO;
                case "pcm_s16le":
                    return AVCodecID.AV_CODEC_ID_PCM_S16LE;
                case "mpeg2video":
                    return AVCodecID.AV_CODEC_ID_MPEG2VIDEO;
                case "mp2":
                    return AVCodecID.AV_CODEC_ID_MP2;
                case "libtheora":
                    return AVCodecID.AV_CODEC_ID_THEORA;
                case "gif":
                    return AVCodecID.AV_CODEC_ID_GIF;
                case "mpeg1video":
                    return AVCodecID.AV_CODEC_ID_MPEG1VIDEO;
                case "flac":
                    return AVCodecID.AV_CODEC_ID_FLAC;
                case "dca":
                    return AVCodecID.AV_CODEC_ID_DTS;
                case "pcm_s16be":
                    return AVCodecID.AV_CODEC_ID_PCM_S16BE;
                case "mjpeg":
                    return AVCodecID.AV_CODEC_ID_MJPEG;
                default:
                    return AVCodecID.AV_CODEC_ID_NONE;
            }
        }

        /// <summary>
        /// 判断合并时任务是否需要转码
        /// </summary>
        /// <returns></returns>
        private static bool CheckMergeVideoAudioConvertState(ConvertTask task)
        {
            // Sets three flags on the task and returns the overall one. An input extension that
            // differs from "." + out_fname forces conversion; the comparison is case-sensitive, so
            // "a.MP4" with out_fname "mp4" also counts as different. bConvert_Audio_Merge and
            // bConvert_Video_Merge are both assigned from the two detailed checks.
            if (null == task)
            {
                return false;
            }
            bool bConvert = false;
            if (Path.GetExtension(task.in_file).CompareTo("." + task.out_fname) != 0)
            {
                bConvert = true;
            }

            if (true == CommonClass.CheckMergeAudioConvertState(task))
            {
                bConvert = true;
                task.bConvert_Audio_Merge = true;
            }
            else
            {
                task.bConvert_Audio_Merge = false;
            }

            if (true == CommonClass.CheckMergeVideoConvertState(task))
            {
                bConvert = true;
                task.bConvert_Video_Merge = true;
            }
            else
            {
                task.bConvert_Video_Merge = false;
            }

            task.bConvert = bConvert;
            return bConvert;
        }

        /// <summary>
        /// 判断合并时视频是否需要转码
        /// </summary>
        /// <returns></returns>
        private static bool CheckMergeVideoConvertState(ConvertTask task)
        {
            if (null == task)
                return false;
            // A video concat with no video stream selected needs encoding. With no video stream
            // and no video concat, the checks below are skipped and false is returned.
            if (0 != (task.concat_type & ConcatType.Video) && task.video_stream < 0)
                return true;
            if (true == task.VFR)
            {
                return true;
            }
            // Any single difference returns true. Stream copy is possible only when codec, frame
            // rate, size and every filter, overlay, subtitle and speed option match a plain
            // pass-through.
            if (0 <= task.video_stream)
            {
                if (null == task.video_info)
                {
                    return true;
                }
                if (task.video_info.codec_id != CommonClass.GetCodecIDbyName(task.out_vcname))
                {
                    return true;
                }
                // Frame rates within 0.5 fps count as equal, so 29.97 to 30 can be copied but 25
                // to 30 cannot. Resolution must match exactly.
                if (Math.Abs(task.in_framerate - task.out_framerate) > 0.5 ||
                    task.in_reso_w != task.out_reso_w ||
                    task.in_reso_h != task.out_reso_h)
                {
                    return true;
                }
                if (null != task.clip_time_list && 0 < task.clip_time_list.Count)
                {
                    return true;
                }

                if (false == task.crop_rect.IsEmpty)
                {
                    return true;
                }

                if (task.brightness != 0 || task.contrast != 0 || task.saturation != 0)
                {
                    return true;
                }

                if (task.hflip || task.vflip || task.transpose != -1)
                {
                    return true;
                }
                if (!string.IsNullOrWhiteSpace(task.warter_img_path))
                {
                    return true;
                }
                if (0 <= task.subtitle_stream)
                {
                    return true;
                }
                if (null != task.sub_info)
                {
                    return true;
                }
                if (task.pts_rate != 1)
                {
                    return true;
                }
                if (!task.highquality && task.qscale < 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断合并时音频是否需要转码
        /// </summary>
        /// <returns></returns>
        public static bool CheckMergeAudioConvertState(ConvertTask task)
        {
            if (null == task)
                return false;
            // An external audio file always needs audio encoding, before any stream checks.
            if (0 != (task.concat_type & ConcatType.Audio) && task.audio_stream < 0)
                return true;
            if (null != task.external_audioinfo)
                return true;
            if (0 <= task.audio_stream)
            {
                // Copying requires exactly one input audio track; no track or several tracks force
                // conversion.
                if (null == task.audioList || 0 >= task.audioList.Count || 1 < task.audioList.Count)
                {
                    return true;
                }
                if (task.audioList[0].codec_id != CommonClass.GetCodecIDbyName(task.out_acname))
                {
                    return true;
                }
                // Sample rate and channel layout must match exactly; string.Compare treats two
                // nulls as equal.
                if (task.out_samplerate != task.in_samplerate ||
                    (string.Compare(task.out_channel_layout, task.in_channel_layout) != 0))
                {
                    return true;
                }

                if (task.volume != 100)
                {
                    return true;
                }
                if (task.adelay != 0)
                {
                    return true;
                }
                if (task.pts_rate != 1)
                {
                    return true;
                }
                if (null != task.clip_time_list && 0 < task.clip_time_list.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检测要合并的视频和音频是否可以无损合并
        /// </summary>
        /// <param name="list_task"></param>
        public static void CheckMergeVideosAudiosState(List<ConvertTask> list_task)
        {
            // Runs in stages: per-task checks, a time-base comparison across tasks, an optional
            // profile comparison, and finally writing "copy" codec names. The settings of
            // list_task[0] decide which comparisons run for the whole list, so the list must be
            // non-empty and its first entry non-null.
            bool bConvertChanged = false;//是否有任务需要转换
            bool bConvertVideoChanged = false;//视频是否需要转换
            bool bConvertAudioChanged = false;//音频是否需要转换
            bool bCompareProfile = false;//是否按编码标准比对
            bool bVFR = false;//是否是VFR的视频文件
            foreach (var task in list_task)
            {
                // Collects which kinds of re-encode any task needs; bConvertChanged becomes true
                // once any task needs either kind.
                if (null != task && true == CommonClass.CheckMergeVideoAudioConvertState(task))
                {
                    if (task.bConvert_Audio_Merge)
                    {
                        bConvertAudioChanged = true;
                    }
                    if (task.bConvert_Video_Merge)
                    {
                        bConvertVideoChanged = true;
                    }

                    bConvertChanged = true;
                }
            }
            //先获取第一个任务的标志
            if (0 != (list_task[0].concat_type & ConcatType.Video))
            {
                // Compares tbc, tbn and tbr pairwise across all tasks with video info. The first
                // mismatch marks the set as VFR and leaves both loops; n tasks need at most
                // n·(n-1)/2 comparisons.
                for (int i = 0; i < (list_task.Count - 1); i++)
                {
                    var v1 = list_task[i];

                    if (null == v1 || null == v1.video_info)
                    {
                        continue;
                    }
                    for (int j = i + 1; j < list_task.Count; j++)
                    {
                        var v2 = list_task[j];
                        if (null == v2 || null == v2.video_info)
                        {
                            continue;
                        }
                        if (v1.video_info.in_framerate_tbc != v2.video_info.in_framerate_tbc ||
                            v1.video_info.in_framerate_tbn != v2.video_info.in_framerate_tbn ||
                            v1.video_info.in_framerate_tbr != v2.video_info.in_framerate_tbr)
                        {
                            //如果两个文件的时间基，时间戳不一样后，任务进行转码。（保险起见）
                            bConvertVideoChanged = true;
                            bConvertChanged = true;
                            bVFR = true;

                            break;
                        }
                    }
                    if(bVFR)
                    {
                        break;
                    }
                }
            }
            if (0 != (list_task[0].concat_type & ConcatType.Audio))
            {
                // bCompareProfile means a target codec (audio or video) has a profile/level rule
                // in CheckStateByProfileLevel, so source profiles can be compared.
                if (CheckStateByProfileLevel(new AudioStreamInfo() { codec_id = CommonClass.GetCodecIDbyName(list_task[0].out_acname) }) == -1)
                {
                    bCompareProfile = false;
                }
                else
                {
                    bCompareProfile = true;
                }
            }
            // Only without a VFR mismatch can the video target codec also enable the profile
            // comparison; an audio rule already found keeps it enabled.
            if (!bVFR)
            {
                if (0 != (list_task[0].concat_type & ConcatType.Video))
                {
                    if (!bCompareProfile && CheckStateByProfileLevel(new VideoStreamInfo() { codec_id = CommonClass.GetCodecIDbyName(list_task[0].out_vcname) }) == -1)
                    {
                        bCompareProfile = false;
                    }
                    else
                    {
                        bCompareProfile = true;
                    }
                }
            }
            if (bCompareProfile)
            {
                //根据音视频的编码标准进行匹配
                int nIndex_Audio = -1;
                int nIndex_Audio2 = -1;
                // The profile comparison runs only while at least one kind of change is still
                // unknown. A kind already flagged for re-encoding is not compared again.
                if (false == bConvertChanged || false == bConvertAudioChanged || false == bConvertVideoChanged)
                {
                    for (int i = 0; i < (list_task.Count - 1); i++)
                    {
                        var v1 = list_task[i];
                        if (null == v1)
                        {
                            continue;
                        }
                        if (0 != (v1.concat_type & ConcatType.Audio) && null != v1.audioList && 0 < v1.audioList.Count && false == bConvertAudioChanged)
                        {
                            // Compares the profile of the chosen audio track against every later
                            // task. One mismatch flags audio as changed and stops the inner scan,
                            // and the flag then skips audio for the remaining outer tasks.
                            ConvertTask.GetAudioIndex(v1, out nIndex_Audio);
                            if (0 <= nIndex_Audio)
                            {
                                for (int j = i + 1; j < list_task.Count; j++)
                                {
                                    var v2 = list_task[j];
                                    if (null == v2 || null == v2.audioList || 0 >= v2.audioList.Count)
                                    {
                                        continue;
                                    }

                                    ConvertTask.GetAudioIndex(v2, out nIndex_Audio2);
                                    if (0 <= nIndex_Audio2 && v1.audioList[nIndex_Audio].Profile != v2.audioList[nIndex_Audio2].Profile)
                                    {
                                        bConvertAudioChanged = true;
                                        bConvertChanged = true;
                                        break;
                                    }
                                }
                            }

                        }

                        if (0 != (v1.concat_type & ConcatType.Video) && null != v1.video_info && false == bConvertVideoChanged)
                        {
                            for (int j = i + 1; j < list_task.Count; j++)
                            {
                                var v2 = list_task[j];
                                if (null == v2 || null == v2.video_info)
                                {
                                    continue;
                                }
                                // Video profile and level must match across tasks; one mismatch
                                // flags video as changed.
                                if (v1.video_info.Profile != v2.video_info.Profile || v1.video_info.Level != v2.video_info.Level)
                                {
                                    bConvertVideoChanged = true;
                                    bConvertChanged = true;
                                    break;
                                }
                            }
                        }

                    }

                }


                if (bConvertChanged == true)
                {
                    // Spreads a change to tasks not yet flagged, but only where
                    // CheckStateByProfileLevel returns 1. For example, with three H.264 inputs
                    // where one differs in profile, each task outside the exact pair accepted
                    // there is re-encoded, and tasks inside it stay eligible for copying. Video is
                    // skipped here under VFR, because the last stage handles it.
                    foreach (var task in list_task)
                    {
                        if (null == task) continue;
                        nIndex_Audio = -1;

                        if (false == bVFR && bConvertVideoChanged == true && task.bConvert_Video_Merge == false && null != task.video_info && CheckStateByProfileLevel(task.video_info) == 1)
                        {
                            task.bConvert_Video_Merge = true;
                            task.bConvert = true;
                        }
                        if (bConvertAudioChanged == true && task.bConvert_Audio_Merge == false)
                        {
                            ConvertTask.GetAudioIndex(task, out nIndex_Audio);
                            if (0 <= nIndex_Audio && CheckStateByProfileLevel(task.audioList[nIndex_Audio]) == 1)
                            {
                                task.bConvert_Audio_Merge = true;
                                task.bConvert = true;
                            }
                        }
                    }
                }

            }
            // Last stage, only when something changed: untouched audio becomes "copy". VFR forces
            // video encoding for every task; otherwise untouched video becomes "copy". When
            // nothing changed, the codec names keep the values the tasks already had.
            if (bConvertChanged == true)
            {
                //比对视频和音频的格式是否一致，一致则采用无损合并
                //设置无损合并标志
                foreach (var task in list_task)
                {
                    if (null != task)
                    {
                        if (false == task.bConvert_Audio_Merge)
                        {
                            task.out_acname = "copy";
                        }
                        if (bVFR)
                        {
                            task.bConvert = true;
                            task.bConvert_Video_Merge = true;
                        }
                        else
                        {
                            if (false == task.bConvert_Video_Merge)
                            {
                                task.out_vcname = "copy";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 根据编码标准和级别检测需要转码得视频和音频
        /// </summary>
        /// <param name="stream_info"></param>
        /// <returns></returns>
        private static int CheckStateByProfileLevel(StreamInfo stream_info)
        {
            // Returns -1 for null or for a codec with no rule here, 0 when the stream already has
            // the one profile (and level) pair listed for its codec, and 1 otherwise.
            // CheckMergeVideosAudiosState uses -1 to tell whether a target codec has a rule at
            // all, and 1 to decide which tasks to re-encode.
            if (null == stream_info)
            {
                return -1;
            }
            int nRet = -1;
            if (stream_info is AudioStreamInfo)
            {
                var audio = (AudioStreamInfo)stream_info;
                switch (stream_info.codec_id)
                {
                    case AVCodecID.AV_CODEC_ID_AAC:
                        {
                            if(audio.Profile == 1)
                            {
                                nRet = 0;
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }
                    case AVCodecID.AV_CODEC_ID_DTS:
                        {
                            if(audio.Profile == 20)
                            {
                                nRet = 0;
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }
                    default:
                        {
                           break;
                        }
                }
            }
            else if(stream_info is VideoStreamInfo)
            {
                var video = (VideoStreamInfo)stream_info;
                switch (stream_info.codec_id)
                {
                    case AVCodecID.AV_CODEC_ID_MPEG2VIDEO:
                        {
                            if (video.Profile == 4 && video.Level == 8)
                            {
                                nRet = 0;
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }

                    case AVCodecID.AV_CODEC_ID_H264:
                        {

                            if(video.Profile == 578 && video.Level == 30)  //main 3.0
                            {
                                nRet = 0;
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }
                    case AVCodecID.AV_CODEC_ID_MPEG4:
                        {
                            // MPEG-4 accepts two levels under profile 0; any other profile or
                            // level gives 1.
                            if (video.Profile == 0)
                            {
                                if (video.Level == 3 || video.Level == 1)  //main 3.0      simple 3
                                {
                                    nRet = 0;
                                }
                                else
                                {
                                    nRet = 1;
                                }
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }
                    case AVCodecID.AV_CODEC_ID_HEVC:
                        {
                            if (video.Profile == 1 && video.Level == 90)
                            {
                                nRet = 0;
                            }
                            else
                            {
                                nRet = 1;
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            return nRet;
        }
        
        /// <summary>
        /// 向内存写入数据
        /// </summary>
        /// <param name="Destination">指向要复制到目标指针地址</param>
        /// <param name="Source">指向要被复制数据的起始地址</param>
        /// <param name="Length">要被复制的内存长度</param>
        [DllImport("kernel32.dll")]
        public static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

        /// <summary>
        /// 填充内存
        /// </summary>
        /// <param name="dest">目标地址</param>
        /// <param name="c">填充的值</param>
        /// <param name="count">填充的长度</param>
        [DllImport("msvcrt.dll", EntryPoint = "memset", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MemSet(IntPtr dest, int c, int count);

        /// <summary>
        /// dwOSVersionInfoSize must be set to the struct's marshalled size before the call, as
        /// GetOperateSystemName does; the call returns true on success.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool GetVersionEx(ref OSVERSIONINFOEX lpVersionInfo);
        /// <summary>
        /// The fields follow the native layout in declaration order, which C# structs keep by
        /// default when marshalled, so they must not be reordered or resized.
        /// </summary>
        public struct OSVERSIONINFOEX
        {
            /// <summary>
            /// sizeof(OSVERSIONINFOEX) 
            /// </summary>
            public UInt32 dwOSVersionInfoSize;

            /// <summary>
            /// NT 5.x
            /// </summary>
            public UInt32 dwMajorVersion;

            /// <summary>
            /// current minor version
            /// </summary>
            public UInt32 dwMinorVersion;

            /// <summary>
            /// system build number 
            /// </summary>
            public UInt32 dwBuildNumber;

            /// <summary>
            /// 2 = NT, or WinCE.
            /// </summary>
            public UInt32 dwPlatformId;

            /// <summary>
            /// extra information about the OS. 
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] szCSDVersion;

            /// <summary>
            /// For example, "Service Pack 4"
            /// </summary>
            public UInt16 wServicePackMajor;

            /// <summary>
            /// service pack minor version
            /// </summary>
            public UInt16 wServicePackMinor;

            /// <summary>
            /// product suite flags (VER_SUITE_*)
            /// </summary>
            public UInt16 wSuiteMask;

            /// <summary>
            /// any additional OS information (VER_NT_*)
            /// </summary>
            public byte wProductType;

            /// <summary>
            /// reserved
            /// </summary>
            public byte wReserved;

        }

        /// <summary>
        /// Product-type values. Only VER_NT_WORKSTATION is compared here, against wProductType, and
        /// any other value is treated as a server edition.
        /// </summary>
        public const int VER_NT_DOMAIN_CONTROLLER = 0x0000002;
        public const int VER_NT_SERVER = 0x0000003;
        public const int VER_NT_WORKSTATION = 0x0000001;

        /// <summary>
        /// Suite flags are single bits, for testing against wSuiteMask with &amp;.
        /// </summary>
        public const int VER_SUITE_BACKOFFICE = 0x00000004;
        public const int VER_SUITE_BLADE = 0x00000400;
        public const int VER_SUITE_COMPUTE_SERVER = 0x00004000;
        public const int VER_SUITE_DATACENTER = 0x00000080;
        public const int VER_SUITE_ENTERPRISE = 0x00000002;
        public const int VER_SUITE_EMBEDDEDNT = 0x00000040;
        public const int VER_SUITE_PERSONAL = 0x00000200;
        public const int VER_SUITE_SINGLEUSERTS = 0x00000100;
        public const int VER_SUITE_SMALLBUSINESS = 0x00000001;
        public const int VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020;
        public const int VER_SUITE_STORAGE_SERVER = 0x00002000;
        public const int VER_SUITE_TERMINAL = 0x00000010;
        public const int VER_SUITE_WH_SERVER = 0x00008000;

        /// <summary>
        /// 用于判断是否为 Windows Server 2003 R2 的系统度量索引
        /// </summary>
        public const int SM_SERVERR2 = 89;
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);
        public static bool bServerSystem = false;//是否是服务器版本
        public static string SystemName = "";//系统版本
        /// <summary>
        /// Fills system_name from the major and minor version and sets server_flag for server
        /// editions. Unlisted pairs, including 6.4 and 10.0 for non-workstation products or an
        /// unknown minor, leave system_name as passed in. Only an unknown major version writes the
        /// fixed unknown-system text. Returns false only when GetVersionEx fails, leaving
        /// system_name untouched and server_flag false.
        /// </summary>
        public static bool GetOperateSystemName(ref string system_name, out bool server_flag)
        {
            server_flag = false;
            OSVERSIONINFOEX osv = new OSVERSIONINFOEX();
            // GetVersionEx reads this size to know which structure it was given, so it must be set
            // before the call.
            osv.dwOSVersionInfoSize = (UInt32)Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            if (GetVersionEx(ref osv))
            {
                switch (osv.dwMajorVersion)
                {
                    case 4:
                        switch (osv.dwMinorVersion)
                        {
                            case 0:
                                // Platform id 2 is the NT line and 1 the Windows 9x line; both
                                // report version 4.0.
                                if (osv.dwPlatformId == 2)
                                {
                                    system_name = "Microsoft Windows NT 4.0";
                                }
                                else if (osv.dwPlatformId == 1)
                                {
                                    system_name = "Microsoft Windows 95";
                                }
                                break;
                            case 10:
                                system_name = "Microsoft Windows 98";
                                break;
                            case 90:
                                system_name = "Microsoft Windows Me";
                                break;
                        }
                        break;

                    case 5:
                        switch (osv.dwMinorVersion)
                        {
                            case 0:
                                system_name = "Microsoft Windows 2000";
                                break;
                            case 1:
                                system_name = "Microsoft Windows XP";
                                break;

                            case 2:
                                // Version 5.2 is shared by XP x64 (a workstation) and Server 2003.
                                // SM_SERVERR2 tells 2003 from 2003 R2.
                                if (osv.wProductType == VER_NT_WORKSTATION && Environment.Is64BitOperatingSystem)
                                {
                                    system_name = "Microsoft Windows XP Professional x64 Edition";
                                }
                                else if (CommonClass.GetSystemMetrics(CommonClass.SM_SERVERR2) == 0)
                                {
                                    system_name = "Microsoft Windows Server 2003";
                                    server_flag = true;
                                }
                                else if (CommonClass.GetSystemMetrics(CommonClass.SM_SERVERR2) != 0)
                                {
                                    system_name = "Microsoft Windows Server 2003 R2";
                                    server_flag = true;
                                }
                                break;

                        }
                        break;

                    case 6:
                        switch (osv.dwMinorVersion)
                        {
                            case 0:
                                // Vista and Server 2008 share version 6.0; wProductType separates
                                // workstation products from server or domain-controller products.
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows Vista";
                                }
                                else
                                {
                                    system_name = "Microsoft Windows Server 2008";
                                    server_flag = true;
                                }

                                break;

                            case 1:
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows 7";
                                }
                                else
                                {
                                    system_name = "Microsoft Windows Server 2008 R2";
                                    server_flag = true;
                                }
                                break;

                            case 2:
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows 8";
                                }
                                else
                                {
                                    system_name = "Microsoft Windows Server 2012";
                                    server_flag = true;
                                }
                                break;

                            case 3:
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows 8.1";
                                }
                                else
                                {
                                    system_name = "Microsoft Windows Server 2012 R2";
                                    server_flag = true;
                                }
                                break;
                            case 4:
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows 10";
                                }
                                break;
                        }
                        break;
                    case 10:
                        switch (osv.dwMinorVersion)
                        {
                            case 0:
                                if (osv.wProductType == VER_NT_WORKSTATION)
                                {
                                    system_name = "Microsoft Windows 10";
                                }

                                break;
                        }
                        break;
                    default:
                        system_name = "未知操作系统";
                        break;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length); 

        /// <summary>
        /// 获取映射网络驱动器路径对应的UNC路径
        /// </summary>
        /// <param name="originalPath">原始路径</param>
        /// <returns>UNC路径，无法转换时返回原始路径</returns>
        public static string GetUNCPath(string originalPath)
        {
            // A 512-character buffer; size passes its capacity, in characters, to
            // WNetGetConnection.
            var sb = new StringBuilder(512);
            int size = sb.Capacity;
            // Only drive-letter paths longer than "X:" are tried, such as "Z:\media\a.mp4". A
            // return of 0 means the drive is a mapped network connection and sb holds its remote
            // root, so with Z: mapped to \\host\share the result is \\host\share\media\a.mp4.
            // Local drives, UNC input and failed lookups return the input unchanged.
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                char drive = originalPath[0];
                if ((drive >= 'a' && drive <= 'z') || (drive >= 'A' && drive <= 'Z'))
                {
                    if (WNetGetConnection(originalPath.Substring(0, 2), sb, ref size) == 0)
                    {
                        // The part after the drive root is taken from the full path, so relative
                        // segments such as ".." are resolved before joining.
                        string path = Path.GetFullPath(originalPath).Substring(Path.GetPathRoot(originalPath).Length);
                        return Path.Combine(sb.ToString().TrimEnd(), path);
                    }
                }
            }
            return originalPath;
        }

        /// <summary>
        /// Consider locking only the opening of avcodec to enclose as little code as possible.
        /// If you don't like the lock level you can a make a new one.
        /// You should also don't assume that avcodec_open() is thread safe,as it really isn't.
        /// </summary>
        internal static readonly object codec_lock = new object();
        public static readonly object pic_lock = new object();
        internal static readonly object fontcache_lock = new object();
        /// <summary>
        /// avcodec_open() - NOT thread safe
        /// </summary>
        /// <param name="avctx"></param>
        /// <param name="codec"></param>
        internal static int Lock_Avcodec_Open(IntPtr avctx, IntPtr codec, ref IntPtr options)
        {
            //A mutex
            lock (codec_lock)
            {
                // codec_lock is held for the whole open, so calls through this wrapper never run
                // avcodec_open2 concurrently. options goes by ref because avcodec_open2 replaces
                // the dictionary with the entries it did not consume.
                return AVCodecDll.avcodec_open2(avctx, codec, ref options);
            }
        }
        /// <summary>
        /// FFMPEG 锁管理回调
        /// </summary>
        /// <param name="pmtx">互斥量</param>
        /// <param name="op">用于指明是要取得锁还是释放锁</param>
        internal static int LockMgr(ref IntPtr pmtx, AVLockOp op)
        {
            // Lock-manager callback for FFmpeg: pmtx is the caller's mutex slot, filled on create
            // and used on obtain, release and destroy. Return values follow that protocol, with 0
            // for success and non-zero for failure, so a failed SDL_CreateMutex gives -1, and so
            // does an unknown operation.
            switch (op)
            {
                case AVLockOp.AV_LOCK_CREATE:
                    {
                        //Initialize the lock.
                        pmtx = SDL.SDL_CreateMutex();
                        if (pmtx == IntPtr.Zero)
                        {
                            //Failed.
                            return -1;
                        }
                        else
                        {
                            //Succeed.
                            return 0;
                        }
                    }
                case AVLockOp.AV_LOCK_OBTAIN:
                    {
                        //Lock.
                        return SDL.SDL_LockMutex(pmtx);
                    }
                case AVLockOp.AV_LOCK_RELEASE:
                    {
                        //Unlock.
                        return SDL.SDL_UnlockMutex(pmtx);
                    }
                case AVLockOp.AV_LOCK_DESTROY:
                    {
                        //Free mutex resource.
                        if (pmtx != IntPtr.Zero)
                        {
                            SDL.SDL_DestroyMutex(pmtx);
                        }
                        return 0;
                    }
                default:
                    {
                        return -1;
                    }
            }
        }

        /// <summary>
        /// 生成四字节编码
        /// </summary>
        /// <param name="a">第一个字节</param>
        /// <param name="b">第二个字节</param>
        /// <param name="c">第三个字节</param>
        /// <param name="d">第四个字节</param>
        /// <returns>整数类型返回值</returns>
        public static long MKTAG(char a, char b, char c, char d)
        {
            // Little-endian four-character code with a in the lowest byte, so
            // MKTAG('a','b','c','d') is 0x64636261. The uint cast keeps the long result
            // non-negative.
            return (uint)(a | (b << 8) | (c << 16) | (d << 24));
        }
        /// <summary>
        /// 生成四字节编码
        /// </summary>
        /// <param name="a">第一个字节</param>
        /// <param name="b">第二个字节</param>
        /// <param name="c">第三个字节</param>
        /// <param name="d">第四个字节</param>
        /// <returns>长整数类型返回值</returns>
        public static long MKBETAG(char a, char b, char c, char d)
        {
            // Big-endian order of the same code with a in the top byte, so
            // MKBETAG('a','b','c','d') is 0x61626364.
            return (uint)(d | (c << 8) | (b << 16) | (a << 24));
        }

        /// <summary>
        /// 返回FFMPEG的错误标签
        /// </summary>
        /// <param name="a">第一个字节</param>
        /// <param name="b">第二个字节</param>
        /// <param name="c">第三个字节</param>
        /// <param name="d">第四个字节</param>
        /// <returns></returns>
        public static int FFERRTAG(char a, char b, char c, char d)
        {
            // FFmpeg-style error code, the negated little-endian tag: ('E','O','F',' ') gives the
            // tag 0x20464F45 = 541478725 and so -541478725.
            return -(int)MKTAG(a, b, c, d);
        }
        /* Mathematical functions */
        /// <summary>
        /// 取最小数值
        /// </summary>
        /// <typeparam name="T">数值类型</typeparam>
        /// <param name="a">数值a</param>
        /// <param name="b">数值b</param>
        /// <returns></returns>
        public static T FFMIN<T>(T a, T b)
                    where T : IComparable<T>
        {
            // On a tie, a is returned.
            return a.CompareTo(b) > 0 ? b : a;
        }

        /// <summary>
        /// 取最大数值
        /// </summary>
        /// <typeparam name="T">数值类型</typeparam>
        /// <param name="a">数值a</param>
        /// <param name="b">数值b</param>
        /// <returns></returns>
        public static T FFMAX<T>(T a, T b)
                    where T : IComparable<T>
        {
            // On a tie, b is returned; GetCropRect uses FFMAX(x, 1) to keep crop sizes at least 1.
            return a.CompareTo(b) > 0 ? a : b;
        }
        /// <summary>
        /// For zero or positive input, 0.5 is added before truncation, so 2.5 gives 3 and 2.4 gives
        /// 2.
        /// </summary>
        public static int lrint(double f)
        {
            return f < 0 ? (int)(f - 0.4) : (int)(f + 0.5);
        }
        public static int lrintf(double f)
        {
            return f < 0 ? (int)(f - 0.4f) : (int)(f + 0.5f);
        }
        public static long llrintf(double f)
        {
            return f < 0 ? (long)(f - 0.4) : (long)(f + 0.5);
        }
        public static long llrint(double f)
        {
            return f < 0 ? (long)(f - 0.4f) : (long)(f + 0.5f);
        }

        /// <summary>
        /// Parses the leading integer of str: "123abc" gives 123, and "-45x" gives -45. A non-digit
        /// other than a sign at index 0 (including a space) returns false, as does a sign followed
        /// by a non-digit. num is overwritten with 0 only when TryParse runs and fails, as for "+"
        /// alone or a value out of int range.
        /// </summary>
        internal static bool atoi(string str, ref int num)
        {
            //截取开头的整数部分
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')
                {
                    if (i == 0)
                    {
                        if (str[i] != '-' && str[i] != '+')
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (str[i - 1] == '-' || str[i - 1] == '+')
                        {
                            return false;
                        }
                        // The string is cut at the first non-digit, so TryParse sees only the sign
                        // and digits.
                        str = str.Substring(0, i);
                        break;
                    }
                }
            }
            if (false == int.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 处理任务时进度事件处理程序
        /// </summary>
        public static event VideoProgressEventHandler InitFish = null;//完成事件

        /// <summary>
        /// 创建缓存目录
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <returns>成功返回0，失败返回-1</returns>
        private static int SetCachePath(string path)
        {
            // Creates the directory and any missing parents when it is absent. Any exception, such
            // as an invalid path or denied access, becomes -1.
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// InitDllDone guards the one-time registration. bInitSDL records whether SDL was started,
        /// so FFMpegQuit only shuts SDL down when it was.
        /// </summary>
        public static bool InitDllDone = false;
        internal static bool bInitSDL = true;
        internal static bool bplay = false;

        /// <summary>
        /// 初始化FFMPEG动态链接库
        /// </summary>
        public static int InitFFMpegDll(bool bsdl = true)
        {
            // Later calls return 0 at once, even if bsdl differs from the first call.
            if (InitDllDone)        //第二次进来，无需再注册一次库，直接返回成功
                return 0;

            int iret = 0;

            // Registers codecs, filters, formats and devices and starts network support before any
            // SDL work. Because InitDllDone is set only at the end, these run again on a retry
            // after an SDL failure.
            AVCodecDll.avcodec_register_all();
            AVFilterDll.avfilter_register_all();
            AVFormatDll.av_register_all();
            AVDevice.avdevice_register_all();
            AVFormatDll.avformat_network_init();

            CMDUtils.register_exit(null);

            bInitSDL = bsdl;
            if (true == bsdl)
            {
                int flags = SDL.SDL_INIT_VIDEO;

                // Set before SDL_Init so the hint applies to the threads SDL starts.
                SDL.SDL_SetHint("SDL_WINDOWS_DISABLE_THREAD_NAMING", "1");

                iret = SDL.SDL_Init((uint)flags);
                // On SDL failure, InitFish is raised with TASK_ERROR if it has subscribers, and
                // SDL's negative code is returned with InitDllDone still false.
                if (iret < 0)
                {
                    /* This error occurs if SDL fails to initialized */
                    if (null != InitFish)
                    {
                        InitFish(new Progress_EventData() { taskstate = Taskstate.TASK_ERROR }, null);
                    }

                    return iret;
                }

                /* We just want notifications for user events. */
                SDL.SDL_EventState(SDL.SDL_EventType.SDL_SYSWMEVENT, 0);    //SDL_SYSWMEVENT    /**< System specific event */
                SDL.SDL_EventState(SDL.SDL_EventType.SDL_USEREVENT, 0);     //SDL_USEREVENT    /**< A user-defined event type */

                SDL.SDL_DisableScreenSaver();       //禁用屏幕保护
            }

            InitDllDone = true;
            return 0;
        }

        /// <summary>
        /// 退出ffmpeg动态库
        /// </summary>
        public static void FFMpegQuit()
        {
            // Clears both flags, so the next InitFFMpegDll runs registration and SDL setup again.
            if (CommonClass.bInitSDL)
            {
                SDL.SDL_Quit();
            }
            CommonClass.InitDllDone = false;
            CommonClass.bInitSDL = false;
        }

        /// <summary>
        /// 获取视频的总帧数
        /// </summary>
        /// <param name="task">转换任务</param>
        /// <returns>总帧数，无法计算时返回-1</returns>
        public static long GetVideoFrameCount(ConvertTask task)
        {
            // duration is in microseconds: 10,000,000 µs at 25 fps gives 250 frames. A
            // non-positive duration or a frame rate within 0.00001 of zero returns -1.
            if (task.duration <= 0 || CompareDouble(task.in_framerate, 0) == 0)
            {
                return -1;
            }
            return (long)(task.duration * task.in_framerate / 1000000.0);
        }
    }
}
