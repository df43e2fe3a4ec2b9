using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using SyvaVo.Media.FFMpeg;

// The jobs share static state (the SDL setup, the exit callback, the merge's progress forwarder).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyvaVo.Media.FFMpeg.Tests
{
    /// <summary>
    /// Media made with the ffmpeg program for the tests, and ways to read the results.
    /// </summary>
    public static class Media
    {
        public static readonly string Dir = Directory.CreateTempSubdirectory("syvavo").FullName;

        /// <summary>Runs a program and returns what it writes to standard output.</summary>
        public static byte[] Run(string program, params string[] args)
        {
            var info = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            using var process = Process.Start(info)!;
            var output = new MemoryStream();
            var error = process.StandardError.ReadToEndAsync();
            process.StandardOutput.BaseStream.CopyTo(output);
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, program + " " + string.Join(" ", args) + ": " + error.Result);
            return output.ToArray();
        }

        /// <summary>A file in the test folder, made once with the ffmpeg arguments given.</summary>
        public static string Make(string name, params string[] args)
        {
            string path = Path.Combine(Dir, name);
            if (!File.Exists(path))
            {
                Run("ffmpeg", ["-v", "error", "-y", .. args, path]);
            }
            return path;
        }

        /// <summary>4 s of 640x480 video at 25 fps with a 440 Hz tone, titled "Source".</summary>
        public static string Video => Make("in.mp4", "-f", "lavfi", "-i", "testsrc=size=640x480:rate=25:duration=4", "-f", "lavfi", "-i", "sine=frequency=440:duration=4",
            "-metadata", "title=Source", "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-shortest");

        /// <summary>A Normal task for the video, stream facts filled in, writing name in the test folder.</summary>
        public static ConvertTask Task(string name, string input = null) => new ConvertTask(input ?? Video)
        {
            out_file = Out(name),
            duration = 4000000,
            in_reso_w = 640,
            in_reso_h = 480,
            in_framerate = 25,
            video_stream = 0,
            audio_stream = 1,
            audioList = [new AudioStreamInfo { index = 1 }],
        };

        /// <summary>A path in the test folder where no file is.</summary>
        public static string Out(string name)
        {
            string path = Path.Combine(Dir, name);
            File.Delete(path);
            return path;
        }

        /// <summary>Runs the task; the engine must finish it.</summary>
        public static List<Progress_EventData> Convert(ConvertTask task)
        {
            var events = new List<Progress_EventData>();
            var vc = new VideoConvert();
            vc.VideoConvertProgressEvent += (data, e) => events.Add(data);
            vc.ResourceCleanupRegister(task);
            Assert.Equal(0, vc.VideoConvertInit(task));
            Assert.Equal(Taskstate.TASK_FINISH, vc.ConvertState);
            return events;
        }

        /// <summary>ffprobe's value of one entry, such as "format=duration" or "stream=width".</summary>
        public static string Probe(string path, string entry, string streams = "v:0") =>
            System.Text.Encoding.UTF8.GetString(Run("ffprobe", "-v", "error", "-select_streams", streams, "-show_entries", entry, "-of", "default=nw=1:nk=1", path)).Trim();

        public static double Duration(string path) => double.Parse(Probe(path, "format=duration"), CultureInfo.InvariantCulture);

        /// <summary>The RGB bytes of the frame at the time given, width * height * 3.</summary>
        public static byte[] Frame(string path, double seconds) =>
            Run("ffmpeg", "-v", "error", "-ss", seconds.ToString(CultureInfo.InvariantCulture), "-i", path, "-frames:v", "1", "-f", "rawvideo", "-pix_fmt", "rgb24", "-");

        /// <summary>The pixel at x, y of an RGB frame width pixels wide.</summary>
        public static (int R, int G, int B) Pixel(byte[] frame, int width, int x, int y)
        {
            int i = (y * width + x) * 3;
            return (frame[i], frame[i + 1], frame[i + 2]);
        }

        /// <summary>Sets a variable of the process's native environment, which SDL reads.</summary>
        [DllImport("libc", EntryPoint = "setenv")]
        public static extern int SetEnv(string name, string value, int overwrite);
    }
}
