// Converts a media file to the format of the output's extension, printing its progress, or, given
// an audio file, merges that audio into the video.
//   dotnet run --project example -- <input> <output> [external-audio]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Apowersoft.Utils;
using SyvaVo.Media.FFMpeg;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: <input> <output> [external-audio]");
            return 2;
        }
        // The stream facts that the task needs, read with MediaInfo.
        var mi = new MediaInfo();
        mi.Open(args[0]);
        int videos, audios, width, height;
        double rate;
        int.TryParse(mi.Get(StreamKind.General, 0, "VideoCount"), out videos);
        int.TryParse(mi.Get(StreamKind.General, 0, "AudioCount"), out audios);
        int.TryParse(mi.Get(StreamKind.Video, 0, "Width"), out width);
        int.TryParse(mi.Get(StreamKind.Video, 0, "Height"), out height);
        double.TryParse(mi.Get(StreamKind.Video, 0, "FrameRate"), NumberStyles.Float, CultureInfo.InvariantCulture, out rate);
        mi.Close();

        var task = new ConvertTask(args[0])
        {
            out_file = args[1],
            out_fname = Path.GetExtension(args[1]).TrimStart('.'),
            duration = CommonClass.GetMediaDuration(args[0], false),
            in_reso_w = width,
            in_reso_h = height,
            in_framerate = rate,
            out_framerate = rate,
            video_stream = videos > 0 ? 0 : -1,
            // The audio streams follow the video stream in the file.
            audio_stream = audios > 0 ? videos : -1,
            audioList = new List<StreamInfo> { new AudioStreamInfo { index = videos } },
        };
        VideoProgressEventHandler progress = (data, e) =>
            Console.WriteLine("{0} {1:F0}% ({2} of {3})", data.taskstate, data.duration > 0 ? 100 * data.currentTime / data.duration : 0,
                CommonClass.ConvertMicrosecondsToTime((long)data.currentTime), CommonClass.ConvertMicrosecondsToTime((long)data.duration));

        int ret;
        var vc = new VideoConvert();
        if (args.Length > 2)
        {
            task.external_audioinfo = new ExternalAudioInfo { audio_path = args[2], duration = CommonClass.GetMediaDuration(args[2], false) };
            ret = CommonClass.ContactVideoAndAudio(task, progress, ref vc);
        }
        else
        {
            vc.VideoConvertProgressEvent += progress;
            vc.ResourceCleanupRegister(task);
            ret = vc.VideoConvertInit(task);
        }
        Console.WriteLine(ret < 0 ? "failed" : "done: " + args[1]);
        return ret < 0 ? 1 : 0;
    }
}
