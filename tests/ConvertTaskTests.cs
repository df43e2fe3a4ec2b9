/*
 * Runs ConvertTask conversions end to end on small generated clips and checks the results by
 * probing them and sampling decoded frames: crop, flip and brightness, watermark image and
 * scrolling text, burnt-in subtitles, speed and volume, joined clips, and side-by-side to anaglyph
 * 3D. It also checks that GetCmdargv returns null for unsupported or incomplete settings, that a
 * failed command leaves VideoConvert in TASK_ERROR, and how CheckMergeVideosAudiosState and
 * CheckMergeAudioConvertState choose between copying and converting the parts of a merge.
 */
using System.Drawing;
using SyvaVo.Media.FFMpeg;

namespace SyvaVo.Media.FFMpeg.Tests
{
    public class ConvertTaskTests
    {
        /// <summary>320x240 of 2 s: the left half red, the right half blue, with a tone.</summary>
        static string Halves => Media.Make("halves.mp4", "-f", "lavfi", "-i", "color=red:s=160x240:r=25:d=2[l];color=blue:s=160x240:r=25:d=2[r];[l][r]hstack",
            "-f", "lavfi", "-i", "sine=frequency=440:duration=2", "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-shortest");

        /// <summary>
        /// Fills in the halves clip's duration, 2 s in microseconds, and its input size.
        /// </summary>
        static ConvertTask HalvesTask(string name)
        {
            var task = Media.Task(name, Halves);
            task.duration = 2000000;
            task.in_reso_w = 320;
            task.in_reso_h = 240;
            return task;
        }

        [Fact]
        public void Crop_flip_and_eq_change_the_picture()
        {
            var task = HalvesTask("crop.mp4");
            // Cropping 160 columns from x = 80 keeps 80 red columns followed by 80 blue ones, and
            // hflip then swaps the two.
            task.crop_rect = new Rectangle(80, 0, 160, 240);
            task.hflip = true;
            task.brightness = 20;
            task.out_reso_w = 160;
            task.out_reso_h = 240;
            Media.Convert(task);

            // The output size is expected to be the crop size, 160x240.
            Assert.Equal("160\n240", Media.Probe(task.out_file, "stream=width,height"));
            byte[] frame = Media.Frame(task.out_file, 1);
            // Samples at x = 20 and x = 140 on the middle row fall well inside each half.
            var left = Media.Pixel(frame, 160, 20, 120);
            var right = Media.Pixel(frame, 160, 140, 120);
            // Flipped: blue on the left, red on the right; brighter, so no channel stays near 0.
            Assert.True(left.B > 200 && left.R > 30 && left.R < 120, left.ToString());
            Assert.True(right.R > 200 && right.B > 30 && right.B < 120, right.ToString());
        }

        [Fact]
        public void Watermark_image_and_moving_text_are_drawn()
        {
            string black = Media.Make("black.mp4", "-f", "lavfi", "-i", "color=black:s=320x240:r=25:d=2", "-f", "lavfi", "-i", "sine=duration=2",
                "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-shortest");
            // The file name holds a comma, a space and brackets, which are characters with meaning
            // in a filter graph.
            string mark = Media.Make("mark, [1].png", "-f", "lavfi", "-i", "color=lime:s=16x16", "-frames:v", "1");
            var task = Media.Task("marked.mp4", black);
            task.duration = 2000000;
            task.in_reso_w = 320;
            task.in_reso_h = 240;
            task.warter_img_path = mark;
            // The 16x16 mark goes at (10, 20) in a 40x40 box, so pixel (30, 40) lies inside it and
            // (60, 70) outside.
            task.Water_rect = new Rectangle(10, 20, 40, 40);
            // The text holds a colon, a quote, a percent sign, a comma and brackets.
            task.list_water_text = [new VFDrawText { text = "It's: 50%, [ok]", fontsize = 40, y = 150, move_type = DrawTextMoveType.left }];
            Media.Convert(task);

            // Frames at 0.5 s and 1.5 s let the text position be compared across one second.
            byte[] early = Media.Frame(task.out_file, 0.5), late = Media.Frame(task.out_file, 1.5);
            var inside = Media.Pixel(early, 320, 30, 40);
            Assert.True(inside.G > 200 && inside.R < 60, inside.ToString());
            // Quantizing lets slight compression noise still count as black.
            Assert.Equal((0, 0, 0), Quantize(Media.Pixel(early, 320, 60, 70)));
            // The text scrolls left: its first lit column moves.
            Assert.True(FirstLitColumn(early, 150, 190) > FirstLitColumn(late, 150, 190) + 50);
        }

        [Fact]
        public void Subtitles_are_burnt_in_from_a_file()
        {
            string black = Media.Make("black.mp4", "-f", "lavfi", "-i", "color=black:s=320x240:r=25:d=2", "-f", "lavfi", "-i", "sine=duration=2",
                "-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-shortest");
            // The colon and commas in the name are characters that a subtitles filter argument
            // would need escaped; the task works on a temporary copy at sub_temp_path.
            string srt = Path.Combine(Media.Dir, "title: one, two.srt");
            File.WriteAllText(srt, "1\n00:00:00,000 --> 00:00:01,000\nHELLO WORLD\n");
            var task = Media.Task("subtitled.mp4", black);
            task.duration = 2000000;
            // &H0000FFFF is an ASS colour in &HAABBGGRR order, so its full green and red give
            // yellow.
            task.sub_info = new SubtitleInfo { subtitles_path = srt, subtitle_params = new FontParam { pFontSize = "30", pPrimaryColour = "&H0000FFFF" } };
            Media.Convert(task);

            // Yellow text in the first second only; the copy of the oddly named file is gone.
            byte[] shown = Media.Frame(task.out_file, 0.5), gone = Media.Frame(task.out_file, 1.5);
            // Frames are three bytes per pixel, so a yellow pixel has high first and second bytes
            // and a low third byte.
            Assert.Contains(Enumerable.Range(0, shown.Length / 3), i => shown[i * 3] > 200 && shown[i * 3 + 1] > 200 && shown[i * 3 + 2] < 80);
            Assert.DoesNotContain(gone, b => b > 60);
            // The temporary copy must be gone once the conversion ends, yet its path must have
            // been set.
            Assert.False(File.Exists(task.sub_temp_path));
            Assert.NotNull(task.sub_temp_path);
        }

        [Fact]
        public void Speed_and_volume_change_length_and_loudness()
        {
            var task = Media.Task("fast.mp4");
            // Double speed halves the sample's length to about 2 s, and volume 50 halves the
            // amplitude, which is about -6 dB.
            task.pts_rate = 2;
            task.volume = 50;
            task.out_channel_layout = "mono";
            var events = Media.Convert(task);

            Assert.InRange(Media.Duration(task.out_file), 1.9, 2.2);
            // The last event reports the duration divided by pts_rate, in microseconds: 4000000 /
            // 2 = 2000000.
            Assert.Equal(2000000, events[^1].duration);
            // Precision 0 compares the two mean volumes rounded to whole decibels.
            Assert.Equal(MeanVolume(Media.Video) - 6, MeanVolume(task.out_file), 0);
        }

        [Fact]
        public void Two_filtered_clips_are_joined()
        {
            var task = HalvesTask("clips_flipped.mp4");
            task.hflip = true;
            task.volume = 200;
            // Clips of 0.5 s and 1 s join into 1.5 s, and the progress duration becomes their sum
            // rather than the task's duration.
            task.clip_time_list = [new ClipTime { start_time = 0, clip_duration = 500000 }, new ClipTime { start_time = 1000000, clip_duration = 1000000 }];
            Media.Convert(task);

            Assert.Equal(1.5, Media.Duration(task.out_file), 1);
            var left = Media.Pixel(Media.Frame(task.out_file, 1), 320, 40, 120);
            // After the flip, the left side shows blue.
            Assert.True(left.B > 200 && left.R < 60, left.ToString());
        }

        [Fact]
        public void Side_by_side_becomes_anaglyph()
        {
            string sbs = Media.Make("sbs.mp4", "-f", "lavfi", "-i", "color=red:s=160x120:r=25:d=1[l];color=cyan:s=160x120:r=25:d=1[r];[l][r]hstack",
                "-c:v", "libx264", "-pix_fmt", "yuv444p");
            var task = Media.Task("anaglyph.mp4", sbs);
            task.convert_type = ConvertType.Convert3D;
            task.audio_stream = -1;
            task.duration = 1000000;
            // Type3D.sbsl in and Type3D.arcc out: the left view's red and the right view's cyan
            // overlap.
            task.info_3D = new Info3D { in_type = Type3D.sbsl, out_type = Type3D.arcc };
            task.out_reso_w = 160;
            task.out_reso_h = 120;
            Media.Convert(task);

            // Red from the left view and cyan from the right add up to white.
            Assert.Equal("160\n120", Media.Probe(task.out_file, "stream=width,height"));
            var pixel = Media.Pixel(Media.Frame(task.out_file, 0.5), 160, 80, 60);
            Assert.True(pixel.R > 200 && pixel.G > 200 && pixel.B > 200, pixel.ToString());

            // Neither of these two direction pairs produces a command line.
            task.info_3D = new Info3D { in_type = Type3D.d2, out_type = Type3D.sbsl };
            Assert.Null(task.GetCmdargv());
            task.info_3D = new Info3D { in_type = Type3D.arcc, out_type = Type3D.d2 };
            Assert.Null(task.GetCmdargv());
        }

        [Fact]
        public void Missing_watermark_or_subtitle_file_fails_the_task()
        {
            var task = Media.Task("unmarked.mp4");
            task.warter_img_path = Path.Combine(Media.Dir, "missing.png");
            // With no command line, VideoConvertInit returns a negative value and leaves the state
            // at TASK_ERROR.
            Assert.Null(task.GetCmdargv());
            var vc = new VideoConvert();
            Assert.True(vc.VideoConvertInit(task) < 0);
            Assert.Equal(Taskstate.TASK_ERROR, vc.ConvertState);

            task.warter_img_path = null;
            task.sub_info = new SubtitleInfo { subtitles_path = Path.Combine(Media.Dir, "missing.srt") };
            Assert.Null(task.GetCmdargv());
        }

        /// <summary>
        /// A merge part with matching streams and settings; each call varies the video profile,
        /// level, audio profile or video time base.
        /// </summary>
        static ConvertTask Part(int videoProfile, int level, int audioProfile, double tbn = 12800) => new ConvertTask("part.mp4")
        {
            out_fname = "mkv",
            concat_type = ConcatType.VideoAndAudio,
            video_stream = 0,
            audio_stream = 1,
            out_vcname = "libx264",
            out_acname = "aac",
            in_framerate = 25,
            out_framerate = 25,
            in_reso_w = 640,
            in_reso_h = 480,
            out_reso_w = 640,
            out_reso_h = 480,
            in_samplerate = 44100,
            in_channel_layout = "stereo",
            out_channel_layout = "stereo",
            video_info = new VideoStreamInfo { codec_id = AVCodecID.AV_CODEC_ID_H264, Profile = videoProfile, Level = level, in_framerate_tbn = tbn, in_framerate_tbc = 50, in_framerate_tbr = 25 },
            audioList = [new AudioStreamInfo { index = 1, codec_id = AVCodecID.AV_CODEC_ID_AAC, Profile = audioProfile }],
        };

        [Fact]
        public void Merge_plan_copies_what_matches_and_converts_what_differs()
        {
            // Runs the merge check in place on the list and returns the list for asserting.
            List<ConvertTask> Plan(params ConvertTask[] tasks)
            {
                var list = tasks.ToList();
                CommonClass.CheckMergeVideosAudiosState(list);
                return list;
            }
            // Identical parts are all copied, with no conversion.
            var same = Plan(Part(578, 30, 1), Part(578, 30, 1));
            Assert.All(same, t => Assert.Equal(("copy", "copy", false, false), (t.out_vcname, t.out_acname, t.bConvert_Video_Merge, t.bConvert_Audio_Merge)));

            // A differing time base converts the video of every part but still copies the audio.
            var time_base = Plan(Part(578, 30, 1), Part(578, 30, 1, 90000));
            Assert.All(time_base, t => Assert.Equal(("libx264", "copy", true), (t.out_vcname, t.out_acname, t.bConvert_Video_Merge)));

            // A differing video profile and level converts only the part that differs from the
            // first.
            var profile = Plan(Part(578, 30, 1), Part(100, 40, 1));
            Assert.Equal(("copy", false), (profile[0].out_vcname, profile[0].bConvert_Video_Merge));
            Assert.Equal(("libx264", true), (profile[1].out_vcname, profile[1].bConvert_Video_Merge));

            // A differing audio profile converts only that part's audio, with aac.
            var audio = Plan(Part(578, 30, 1), Part(578, 30, 2));
            Assert.Equal(("copy", "copy", false), (audio[0].out_vcname, audio[0].out_acname, audio[0].bConvert_Audio_Merge));
            Assert.Equal(("copy", "aac", true), (audio[1].out_vcname, audio[1].out_acname, audio[1].bConvert_Audio_Merge));

            ConvertTask Mjpeg() { var t = Part(578, 30, 1); t.out_vcname = "mjpeg"; t.video_info.codec_id = AVCodecID.AV_CODEC_ID_MJPEG; return t; }
            // Two matching mjpeg parts are copied as well.
            Assert.All(Plan(Mjpeg(), Mjpeg()), t => Assert.Equal(("copy", false), (t.out_vcname, t.bConvert_Video_Merge)));

            // An entry that is missing, or an audio stream that is not in the file's list, is skipped.
            var skipped = Plan(Part(578, 30, 1), null, Part(100, 40, 1));
            Assert.Equal(("copy", "libx264"), (skipped[0].out_vcname, skipped[2].out_vcname));
            var other_audio = Part(578, 30, 2);
            other_audio.audioList[0].index = 2;
            // The mismatching audio profile sits on index 2, which is not the selected stream 1,
            // so the audio stays copied.
            Assert.All(Plan(Part(578, 30, 1), other_audio), t => Assert.Equal("copy", t.out_acname));
        }

        [Fact]
        public void Merge_audio_is_converted_when_a_setting_differs()
        {
            // The baseline part needs no audio conversion, and a null task gives false.
            Assert.False(CommonClass.CheckMergeAudioConvertState(Part(578, 30, 1)));
            Assert.False(CommonClass.CheckMergeAudioConvertState(null));
            var changes = new Action<ConvertTask>[]
            {
                t => t.volume = 50,
                t => t.adelay = 100,
                t => t.out_acname = "mp3",
                t => t.out_samplerate = 48000,
                t => t.out_channel_layout = "mono",
                t => t.audioList.Add(new AudioStreamInfo { index = 2 }),
                t => t.clip_time_list = [new ClipTime { clip_duration = 1 }],
                t => t.external_audioinfo = new ExternalAudioInfo(),
                t => { t.concat_type = ConcatType.Audio; t.audio_stream = -1; },
            };
            // Each change is applied to a fresh part, so every change on its own must turn
            // conversion on.
            foreach (var change in changes)
            {
                var task = Part(578, 30, 1);
                change(task);
                Assert.True(CommonClass.CheckMergeAudioConvertState(task));
            }
        }

        /// <summary>
        /// Divides each channel by 64 so that small codec errors fall into the same bin.
        /// </summary>
        static (int, int, int) Quantize((int R, int G, int B) p) => (p.R / 64, p.G / 64, p.B / 64);

        /// <summary>
        /// Scans columns left to right and returns the first one with a red value above 128 between
        /// rows top and bottom, or 320 when there is none.
        /// </summary>
        static int FirstLitColumn(byte[] frame, int top, int bottom)
        {
            for (int x = 0; x < 320; x++)
                for (int y = top; y < bottom; y++)
                    if (Media.Pixel(frame, 320, x, y).R > 128)
                        return x;
            return 320;
        }

        static double MeanVolume(string path)
        {
            // The volumedetect filter prints the mean volume to stderr, and the null muxer
            // discards the output.
            var info = new System.Diagnostics.ProcessStartInfo("ffmpeg", ["-i", path, "-af", "volumedetect", "-f", "null", "-"]) { RedirectStandardError = true };
            using var process = System.Diagnostics.Process.Start(info)!;
            string log = process.StandardError.ReadToEnd();
            process.WaitForExit();
            // Reads the mean_volume figure in dB, which may be negative.
            var m = System.Text.RegularExpressions.Regex.Match(log, @"mean_volume: (-?[\d.]+) dB");
            return double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
