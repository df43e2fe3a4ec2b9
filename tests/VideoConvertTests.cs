/*
 * Runs whole conversions of the four-second test source through VideoConvert and checks the
 * results with ffprobe, TagLib and the progress events. Each test builds a task with Media.Task,
 * changes its conversion type or output fields, runs it, and then inspects the file written in the
 * shared test folder. The cases cover plain conversion, GIF output, frame capture, subtitle
 * extraction, joining files, clipping, audio-only output with tags, merging with outside audio,
 * and failing inputs.
 */
using SyvaVo.Media.FFMpeg;

namespace SyvaVo.Media.FFMpeg.Tests
{
    public class VideoConvertTests
    {
        [Fact]
        public void Normal_conversion_to_avi_with_progress()
        {
            var task = Media.Task("normal.avi");
            task.out_vcname = "mpeg4";
            task.out_acname = "mp3";
            task.out_reso_w = 320;
            task.out_reso_h = 240;
            task.out_framerate = 15;
            var events = Media.Convert(task);

            // ffprobe prints one value per line, so width, height and frame rate come back as
            // "320\n240\n15/1".
            Assert.Equal("320\n240\n15/1", Media.Probe(task.out_file, "stream=width,height,r_frame_rate"));
            Assert.Equal("mp3", Media.Probe(task.out_file, "stream=codec_name", "a:0"));
            Assert.True(events.Count >= 2);
            // Durations are in microseconds, so 4000000 is the four-second source.
            Assert.All(events, e => Assert.Equal(4000000, e.duration));
            // Comparing the times with a sorted copy of themselves proves that progress never goes
            // backwards.
            Assert.Equal(events.Select(e => e.currentTime).OrderBy(t => t), events.Select(e => e.currentTime));
            // The last event reports the full duration, the finished state and no remaining time.
            // Every event before it is still in progress.
            Assert.Equal((4000000.0, Taskstate.TASK_FINISH, 0L), (events[^1].currentTime, events[^1].taskstate, events[^1].remaining_time));
            Assert.All(events.SkipLast(1), e => Assert.Equal(Taskstate.TASK_PROCESS, e.taskstate));
        }

        [Fact]
        public void Gif_image_subtitles_and_joined_files()
        {
            var gif = Media.Task("anim.gif");
            gif.convert_type = ConvertType.VideotoGIF;
            gif.out_vcname = "gif";
            // A stream index of -1 leaves the audio out of the GIF.
            gif.audio_stream = -1;
            gif.out_reso_w = 160;
            gif.out_reso_h = 120;
            gif.out_framerate = 5;
            Media.Convert(gif);
            Assert.Equal("gif\n160\n120", Media.Probe(gif.out_file, "stream=codec_name,width,height"));

            var capture = Media.Task("capture.png");
            capture.convert_type = ConvertType.CaptureImage;
            // The clip starts at 2 s. No output size is set, so the PNG keeps the source's
            // 640x480.
            capture.clip_time_list = [new ClipTime { start_time = 2000000, clip_duration = 1000000 }];
            Media.Convert(capture);
            Assert.Equal("png\n640\n480", Media.Probe(capture.out_file, "stream=codec_name,width,height"));

            string srt = Path.Combine(Media.Dir, "subs.srt");
            File.WriteAllText(srt, "1\n00:00:00,500 --> 00:00:02,000\nHello subtitle\n");
            // Copies the source streams and adds the SRT as a subtitle track in an MKV, which the
            // extraction then reads back.
            string mkv = Media.Make("subs.mkv", "-i", Media.Video, "-i", srt, "-map", "0", "-map", "1", "-c", "copy", "-c:s", "srt");
            var extract = Media.Task("extracted.srt", mkv);
            extract.convert_type = ConvertType.ExtracSubtitle;
            extract.subtitle_stream = 0;
            Media.Convert(extract);
            Assert.Contains("Hello subtitle", File.ReadAllText(extract.out_file));

            // Cutting with -c copy may not stop exactly at 1.5 s or 2 s. For that reason the
            // joined length is compared with the measured lengths of the parts rather than with
            // 3.5.
            string a = Media.Make("part_a.mp4", "-i", Media.Video, "-t", "1.5", "-c", "copy");
            string b = Media.Make("part_b.mp4", "-i", Media.Video, "-t", "2", "-c", "copy");
            string list = Path.Combine(Media.Dir, "list.txt");
            // Each line names one part in the list format that the join task reads.
            File.WriteAllText(list, $"file '{a}'\nfile '{b}'\n");
            var join = Media.Task("joined.mp4", list);
            join.convert_type = ConvertType.ContactFiles;
            join.duration = 3500000;
            Media.Convert(join);
            Assert.Equal(Media.Duration(a) + Media.Duration(b), Media.Duration(join.out_file), 1);
        }

        [Fact]
        public void Two_clips_give_one_output_as_long_as_both()
        {
            var task = Media.Task("clips.mp4");
            // Clips from 0 to 1 s and from 2 to 3.5 s add up to 1 + 1.5 = 2.5 s. The last event
            // reports this as 2500000 µs, not the source's 4000000.
            task.clip_time_list = [new ClipTime { start_time = 0, clip_duration = 1000000 }, new ClipTime { start_time = 2000000, clip_duration = 1500000 }];
            var events = Media.Convert(task);
            Assert.Equal(2.5, Media.Duration(task.out_file), 1);
            Assert.Equal(2500000, events[^1].duration);
        }

        [Fact]
        public void Audio_output_gets_the_source_tag()
        {
            var task = Media.Task("audio.mp3");
            // Setting the video stream to -1 gives an audio-only output.
            task.video_stream = -1;
            task.out_acname = "mp3";
            task.out_abitrate = 96000;
            Media.Convert(task);

            Assert.Equal("mp3", Media.Probe(task.out_file, "stream=codec_name", "a:0"));
            using var file = TagLib.File.Create(task.out_file);
            Assert.Equal("Source", file.Tag.Title);
            var id3 = (TagLib.Id3v2.Tag)file.GetTag(TagLib.TagTypes.Id3v2);
            // TLEN carries 4000, which is the four-second length in milliseconds.
            Assert.Equal("4000", id3.GetTextAsString("TLEN"));
            // TagLib reports the bit rate in kbit/s, so the 96000 bit/s request should land near
            // 96.
            Assert.InRange(file.Properties.AudioBitrate, 90, 100);
        }

        /// <summary>
        /// Each mode is tried with outside audio that is longer (6 s) and shorter (2 s) than the 4
        /// s video. The output stays 4 s long either way.
        /// </summary>
        [Theory]
        [InlineData(true, 6)]
        [InlineData(true, 2)]
        [InlineData(false, 6)]
        [InlineData(false, 2)]
        public void Video_is_merged_with_external_audio(bool convert, int audioSeconds)
        {
            string audio = Media.Make($"external{audioSeconds}.mp3", "-f", "lavfi", "-i", $"sine=frequency=220:duration={audioSeconds}", "-c:a", "libmp3lame");
            string dir = Path.Combine(Media.Dir, "merge");
            Directory.CreateDirectory(dir);
            var task = Media.Task("merge/merged.mkv");
            task.out_fname = "mkv";
            task.out_acname = "libvorbis";
            task.external_audioinfo = new ExternalAudioInfo { audio_path = audio, duration = CommonClass.GetMediaDuration(audio, false) };
            var events = new List<Progress_EventData>();
            VideoConvert vc = null;

            Assert.Equal(0, CommonClass.ContactVideoAndAudio(task, (data, e) => events.Add(data), ref vc, convert));

            // The "" selector lists every stream, and carriage returns are dropped before
            // comparing. With convert the audio is re-encoded to vorbis; without it the mp3 is
            // kept.
            Assert.Equal(convert ? "h264\nvorbis" : "h264\nmp3", Media.Probe(task.out_file, "stream=codec_name", "").Replace("\r", ""));
            Assert.Equal(4, Media.Duration(task.out_file), 0);
            Assert.Equal("merge/merged.mkv", Path.GetRelativePath(Media.Dir, task.out_file));
            // Only the merged file is left in its folder after the merge.
            Assert.Equal(["merged.mkv"], Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
            Assert.Equal(Taskstate.TASK_FINISH, events[^1].taskstate);
            // Ratios of time to duration are checked instead of raw times, and they must rise in
            // order.
            var progress = events.SkipLast(1).Select(e => e.currentTime / e.duration).ToList();
            Assert.NotEmpty(progress);
            Assert.Equal(progress.OrderBy(p => p), progress);
            File.Delete(task.out_file);
        }

        [Fact]
        public void Failures_end_in_task_error()
        {
            var missing = Media.Task("from_missing.mp4", Path.Combine(Media.Dir, "missing.mp4"));
            var vc = new VideoConvert();
            var states = new List<Taskstate>();
            vc.VideoConvertProgressEvent += (data, e) => states.Add(data.taskstate);
            Assert.True(vc.VideoConvertInit(missing) < 0);
            Assert.Equal(Taskstate.TASK_ERROR, vc.ConvertState);
            // A missing input fails at once and sends exactly one event, the error.
            Assert.Equal([Taskstate.TASK_ERROR], states);

            var no_command = Media.Task("3d.mp4");
            no_command.convert_type = ConvertType.Convert3D;
            // Convert3D builds no argument list, so init fails and the state becomes TASK_ERROR.
            Assert.Null(no_command.GetCmdargv());
            Assert.True(vc.VideoConvertInit(no_command) < 0);
            Assert.Equal(Taskstate.TASK_ERROR, vc.ConvertState);

            // Without -y the program refuses to write over a file.
            var again = Media.Task("exists.mp4");
            // Media.Task has just deleted this path, so writing it creates an empty file that is
            // already there when the conversion starts.
            File.WriteAllText(again.out_file, "");
            Assert.True(vc.VideoConvertInit(again) < 0);
        }
    }
}
