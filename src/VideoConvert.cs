using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Progress of a task: currentTime and duration in microseconds of output, elapsed_time and
    /// remaining_time in milliseconds.
    /// </summary>
    public class Progress_EventData
    {
        public double duration;

        public double currentTime;

        public Taskstate taskstate;

        public long elapsed_time;

        public long remaining_time;
    }

    public class ErrorData
    {
    }

    public class YUVData
    {
    }

    public class InputFile
    {
        public IntPtr ctx;

        public long ts_offset;
    }

    public class OutputFile
    {
        public IntPtr ctx;

        public long start_time;

        public long recording_time;
    }

    public class InputStream
    {
        public IntPtr dec_ctx;

        public int guess_layout_max;
    }

    public class OutputStream
    {
        public IntPtr st;

        public int index;

        public int source_index;

        public int stream_copy;

        public OSTFinished finished;
    }

    /// <summary>
    /// Runs a ConvertTask: the command line that the task builds, with the ffmpeg program.
    /// </summary>
    public class VideoConvert : BaseClass
    {
        /// <summary>
        /// Raised while the task runs, and once more when it ends.
        /// </summary>
        public event VideoProgressEventHandler VideoConvertProgressEvent;

        public Taskstate ConvertState = Taskstate.TASK_PREPARE;

        public ConvertTask converttask;

        // Values of the option table's entries that belong to the engine rather than to a file.
        public int file_overwrite;
        public int audio_volume = 256;
        public int do_deinterlace;

        public AVIOInterruptCB int_cb;
        public List<InputFile> input_files = new List<InputFile>();
        public int nb_input_files;
        public List<OutputFile> output_files = new List<OutputFile>();
        public List<InputStream> input_streams = new List<InputStream>();
        public int nb_input_streams;
        public List<FilterGraph> filtergraphs = new List<FilterGraph>();
        public int nb_filtergraphs;

        /// <summary>
        /// Keeps the task and registers the cleanup that runs when its conversion ends: the
        /// temporary copy of its subtitle file is deleted.
        /// </summary>
        public void ResourceCleanupRegister(ConvertTask task)
        {
            converttask = task;
            CMDUtils.register_exit(ret =>
            {
                if (!string.IsNullOrEmpty(task.sub_temp_path) && File.Exists(task.sub_temp_path))
                {
                    File.Delete(task.sub_temp_path);
                }
            });
        }

        /// <summary>
        /// Runs the task to its end. Returns 0, or a negative value when its command can't be
        /// built or the program fails.
        /// </summary>
        public int VideoConvertInit(ConvertTask task)
        {
            converttask = task;
            ConvertState = Taskstate.TASK_PREPARE;
            var watch = Stopwatch.StartNew();
            List<string> cmdargv = task.GetCmdargv();
            long duration = task.clip_time_list == null || task.clip_time_list.Count == 0 ? task.duration : task.clip_time_list.Sum(ct => ct.clip_duration);
            duration = (long)(duration / task.pts_rate);
            double current = 0;
            int ret = -1;
            if (cmdargv != null)
            {
                var info = new ProcessStartInfo("ffmpeg") { RedirectStandardError = true, UseShellExecute = false };
                info.ArgumentList.Add("-nostdin");
                for (int i = 1; i < cmdargv.Count; i++)
                {
                    info.ArgumentList.Add(cmdargv[i]);
                    // The time options' values are microseconds, which the program takes with the
                    // suffix "us".
                    if (cmdargv[i].StartsWith("-") && i + 1 < cmdargv.Count && FFmpegOption.options.Any(o => o.name == cmdargv[i].Substring(1) && (o.flags & CMDUtils.OPT_TIME) != 0))
                    {
                        info.ArgumentList.Add(cmdargv[++i] + "us");
                    }
                }
                ConvertState = Taskstate.TASK_PROCESS;
                using (var process = Process.Start(info))
                {
                    // The program ends each status line with '\r' and each message with '\n'.
                    var line = new System.Text.StringBuilder();
                    int c;
                    while ((c = process.StandardError.Read()) >= 0)
                    {
                        if (c != '\r' && c != '\n')
                        {
                            line.Append((char)c);
                            continue;
                        }
                        Match m = Regex.Match(line.ToString(), @"time=(\d+):(\d+):(\d+(\.\d+)?)");
                        line.Clear();
                        if (m.Success && duration > 0 && null != VideoConvertProgressEvent)
                        {
                            current = Math.Min(duration, (int.Parse(m.Groups[1].Value) * 3600 + int.Parse(m.Groups[2].Value) * 60 + double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)) * 1000000);
                            long elapsed = watch.ElapsedMilliseconds;
                            VideoConvertProgressEvent(new Progress_EventData { duration = duration, currentTime = current, taskstate = ConvertState, elapsed_time = elapsed, remaining_time = current > 0 ? (long)(elapsed * (duration - current) / current) : 0 }, null);
                        }
                    }
                    process.WaitForExit();
                    ret = process.ExitCode == 0 ? 0 : -Math.Abs(process.ExitCode);
                }
            }
            ConvertState = ret < 0 ? Taskstate.TASK_ERROR : Taskstate.TASK_FINISH;
            if (ret == 0)
            {
                current = duration;
                if (task.video_stream == -1 && task.audio_stream != -1)
                {
                    CommonClass.AddAudioTagInfo(task, duration / 1000000.0);
                }
            }
            CMDUtils.exit_program(ret);
            if (null != VideoConvertProgressEvent)
            {
                VideoConvertProgressEvent(new Progress_EventData { duration = duration, currentTime = current, taskstate = ConvertState, elapsed_time = watch.ElapsedMilliseconds, remaining_time = 0 }, null);
            }
            return ret;
        }
    }
}
