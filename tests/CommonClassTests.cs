/*
 * Checks CommonClass helpers against expected values: library start-up and shutdown with its error
 * event, media and picture probing on generated files, cropping a picture held in unmanaged
 * memory, time, rounding, parsing and tag arithmetic, pixel packing and color conversion,
 * ConvertTask property rules with deep copy, and the system-name and path lookups. Most cases pair
 * a normal input with an edge input, such as a missing file, a negative time or a zero width.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using Apowersoft.Infrastructure.Extension;
using SyvaVo.Media.FFMpeg;

namespace SyvaVo.Media.FFMpeg.Tests
{
    public class CommonClassTests
    {
        [Fact]
        public void InitFFMpegDll_starts_once_and_fails_without_a_video_driver()
        {
            // A dummy SDL video driver lets initialisation succeed without a display.
            Media.SetEnv("SDL_VIDEODRIVER", "dummy", 1);
            Assert.Equal(0, CommonClass.InitFFMpegDll(true));
            Assert.True(CommonClass.InitDllDone);
            // A second call while already started is expected to return 0 again rather than fail.
            Assert.Equal(0, CommonClass.InitFFMpegDll(true));
            // FFMpegQuit clears InitDllDone, so the next call starts over and meets the bad
            // driver.
            CommonClass.FFMpegQuit();
            Assert.False(CommonClass.InitDllDone);

            var states = new List<Taskstate>();
            // Collects every state the InitFish event reports, so the test can check that the
            // failure raises exactly one TASK_ERROR.
            VideoProgressEventHandler handler = (data, e) => states.Add(data.taskstate);
            CommonClass.InitFish += handler;
            Media.SetEnv("SDL_VIDEODRIVER", "no_such_driver", 1);
            try
            {
                Assert.True(CommonClass.InitFFMpegDll(true) < 0);
                Assert.False(CommonClass.InitDllDone);
                Assert.Equal([Taskstate.TASK_ERROR], states);
            }
            finally
            {
                // The handler is removed and the driver restored even when an assertion fails, so
                // later tests start from a working setup.
                CommonClass.InitFish -= handler;
                Media.SetEnv("SDL_VIDEODRIVER", "dummy", 1);
            }
        }

        [Fact]
        public void Media_information_is_read_from_the_file()
        {
            string report = CommonClass.GetMediaInformation(Media.Video);
            Assert.Contains("MPEG-4", report);
            Assert.Contains("AVC", report);
            Assert.Contains("AAC", report);
            Assert.Contains("4 s", report);
            // Durations are in microseconds: the 4-second sample gives 4000000 with the flag
            // either way.
            Assert.Equal(4000000, CommonClass.GetMediaDuration(Media.Video, false));
            Assert.Equal(4000000, CommonClass.GetMediaDuration(Media.Video, true));

            string png = Media.Make("picture.png", "-f", "lavfi", "-i", "color=red:s=32x32", "-frames:v", "1");
            string jpeg = Media.Make("picture.jpg", "-f", "lavfi", "-i", "color=red:s=32x32", "-frames:v", "1");
            Assert.Equal("PNG", CommonClass.GetPictureFormat(png));
            Assert.Equal("JPEG", CommonClass.GetPictureFormat(jpeg));

            string missing = Path.Combine(Media.Dir, "missing.mp4");
            // A missing file yields empty strings and a duration under 1 rather than an exception.
            Assert.Equal("", CommonClass.GetMediaInformation(missing));
            Assert.Equal("", CommonClass.GetPictureFormat(missing));
            Assert.True(CommonClass.GetMediaDuration(missing, false) < 1);
        }

        [Fact]
        public void CropAVPicture_copies_the_rectangle_row_by_row()
        {
            // A 4x3 BGRA picture whose pixel (x, y) holds the bytes x, y, 0, 255.
            int width = 4, height = 3;
            // The source is 4x3 pixels of 4 bytes each; the destination holds only the 2x2 crop,
            // so its buffer is 16 bytes.
            IntPtr src = Marshal.AllocHGlobal(width * height * 4), dst = Marshal.AllocHGlobal(2 * 2 * 4);
            try
            {
                // Putting x in the low byte and y in the second gives every pixel a distinct value
                // that can be recognised after the copy.
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        Marshal.WriteInt32(src, (y * width + x) * 4, x | y << 8 | 255 << 24);
                var src_pic = new AVPicture { data = new IntPtr[8], linesize = new int[8] };
                var dst_pic = new AVPicture { data = new IntPtr[8], linesize = new int[8] };
                src_pic.data[0] = src;
                src_pic.linesize[0] = width * 4;
                dst_pic.data[0] = dst;
                // A crop at (1, 1) of size 2x2 takes columns 1 and 2 of rows 1 and 2.
                Assert.Equal(0, CommonClass.CropAVPicture(ref src_pic, ref dst_pic, 1, 1, 2, 2, AVPixelFormat.AV_PIX_FMT_BGRA));
                // Masking with 0xffff keeps the x and y bytes and drops the zero byte and the
                // alpha byte.
                var pixels = Enumerable.Range(0, 4).Select(i => Marshal.ReadInt32(dst, i * 4) & 0xffff).ToArray();
                Assert.Equal([1 | 1 << 8, 2 | 1 << 8, 1 | 2 << 8, 2 | 2 << 8], pixels);
            }
            finally
            {
                Marshal.FreeHGlobal(src);
                Marshal.FreeHGlobal(dst);
            }

            var rect = new Rectangle();
            Assert.Equal(0, CommonClass.GetCropRect(ref rect, 1920, 1080, 4.0 / 3));
            // 1920x1080 is wider than 4:3, so the full height stays, the width becomes 1080 * 4 /
            // 3 = 1440, and it is centered at (1920 - 1440) / 2 = 240.
            Assert.Equal(new Rectangle(240, 0, 1440, 1080), rect);
            Assert.Equal(0, CommonClass.GetCropRect(ref rect, 1080, 1920, 16.0 / 9));
            // 1080x1920 is taller than 16:9, so the width stays, the height becomes 1080 * 9 / 16
            // = 607.5, expected as 608, and it is centered at (1920 - 608) / 2 = 656.
            Assert.Equal(new Rectangle(0, 656, 1080, 608), rect);
            // A zero width is rejected with -1.
            Assert.Equal(-1, CommonClass.GetCropRect(ref rect, 0, 1080, 4.0 / 3));
        }

        [Fact]
        public void Time_and_number_helpers()
        {
            // 3723456789 microseconds is 1 h, 2 min and 3.456789 s; the fraction is cut to
            // milliseconds, not rounded.
            Assert.Equal("01:02:03.456", CommonClass.ConvertMicrosecondsToTime(3723456789));
            Assert.Equal("", CommonClass.ConvertMicrosecondsToTime(-1));
            Assert.Equal("01:02:03.456", CommonClass.ConvertMillisecondToTime(3723456));
            Assert.Equal("1.500", CommonClass.ConvertToSeconds(1500000));
            Assert.Equal("0.040", CommonClass.ConvertToSeconds(40000));
            // compute_mod keeps the result non-negative: -1 mod 5 gives 4, not -1.
            Assert.Equal(4, CommonClass.compute_mod(-1, 5));
            Assert.Equal(3, CommonClass.compute_mod(8, 5));
            // rint rounds halves away from zero, while lrint sends -2.5 to -2 and 2.5 to 3, which
            // is halves toward positive infinity.
            Assert.Equal(-3, CommonClass.rint(-2.5));
            Assert.Equal(3, CommonClass.rint(2.5));
            Assert.Equal(-2, CommonClass.lrint(-2.5));
            Assert.Equal(-3, CommonClass.lrint(-2.6));
            Assert.Equal(3, CommonClass.lrint(2.5));
            Assert.Equal(3L, CommonClass.llrint(2.5));
            // Values within a small tolerance count as equal, so a difference of 0.000001 gives 0.
            Assert.Equal(0, CommonClass.CompareDouble(1.000001, 1));
            Assert.Equal(-1, CommonClass.CompareDouble(1, 2));
            Assert.Equal(1, CommonClass.CompareDouble(2, 1));
            int num = 0;
            // atoi takes an optional minus sign and the leading digits, and stops at the first
            // other character; it fails when no digit comes first.
            Assert.True(CommonClass.atoi("12abc", ref num));
            Assert.Equal(12, num);
            Assert.True(CommonClass.atoi("-7", ref num));
            Assert.Equal(-7, num);
            Assert.False(CommonClass.atoi("-x", ref num));
            Assert.False(CommonClass.atoi("abc", ref num));
            // MKTAG puts the first character in the low byte and MKBETAG puts it in the high byte;
            // FFERRTAG negates the little-endian tag, here 0x20464f45.
            Assert.Equal(0x64636261, CommonClass.MKTAG('a', 'b', 'c', 'd'));
            Assert.Equal(0x61626364, CommonClass.MKBETAG('a', 'b', 'c', 'd'));
            Assert.Equal(-0x20464f45, CommonClass.FFERRTAG('E', 'O', 'F', ' '));
            // 10 s at 25 frames per second is 250 frames; without an input frame rate the count is
            // -1.
            Assert.Equal(250, CommonClass.GetVideoFrameCount(new ConvertTask { duration = 10000000, in_framerate = 25 }));
            Assert.Equal(-1, CommonClass.GetVideoFrameCount(new ConvertTask { duration = 10000000 }));

            var origin = new ConvertTask { in_file = "a.mp4", out_vcname = "mpeg4", volume = 50 };
            var target = new ConvertTask();
            // CopyValue returns 0, and the target then carries the origin's file, codec and
            // volume.
            Assert.Equal(0, CommonClass.CopyValue(origin, target));
            Assert.Equal(("a.mp4", "mpeg4", 50), (target.in_file, target.out_vcname, target.volume));
        }

        [Fact]
        public void Pixel_helpers()
        {
            IntPtr p = Marshal.AllocHGlobal(8);
            try
            {
                // In memory the bytes are 33 22 11 80, and RGBA_IN reads the word as alpha, red,
                // green and blue from the high byte down.
                Marshal.WriteInt32(p, unchecked((int)0x80112233));
                int r = 0, g = 0, b = 0, a = 0;
                CommonClass.RGBA_IN(ref r, ref g, ref b, ref a, p);
                Assert.Equal((0x11, 0x22, 0x33, 0x80), (r, g, b, a));

                // A palette of two entries (A, Y, U, V from the high byte) and an index byte of 1.
                CommonClass.YUVA_OUT(p, 0x44, 0x55, 0x66, 0x77);
                // YUVA_OUT packs A in the high byte, followed by Y, U and V: 0x77445566.
                Assert.Equal(0x77445566, Marshal.ReadInt32(p));
                Marshal.WriteInt32(p, 4, 0x10203040);
                // Both pointer arguments are p, so byte 0 set to 1 selects the entry at offset 4,
                // whose word 0x10203040 gives A 0x10, Y 0x20, U 0x30 and V 0x40.
                Marshal.WriteByte(p, 0, 1);
                CommonClass.YUVA_IN(out int y, out int u, out int v, out a, p, p);
                Assert.Equal((0x20, 0x30, 0x40, 0x10), (y, u, v, a));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
            // Alpha 255 takes the new value and alpha 0 keeps the old one.
            Assert.Equal(200, CommonClass.ALPHA_BLEND(255, 10, 200, 0));
            Assert.Equal(10, CommonClass.ALPHA_BLEND(0, 10, 200, 0));
            // Studio-range luma runs from 16 for black to 235 for white; chroma is 128 for no
            // color and reaches 240 at full blue for U or full red for V.
            Assert.Equal(16, CommonClass.RGB_TO_Y_CCIR(0, 0, 0));
            Assert.Equal(235, CommonClass.RGB_TO_Y_CCIR(255, 255, 255));
            Assert.Equal(128, CommonClass.RGB_TO_U_CCIR(0, 0, 0, 0));
            Assert.Equal(240, CommonClass.RGB_TO_U_CCIR(0, 0, 255, 0));
            Assert.Equal(240, CommonClass.RGB_TO_V_CCIR(255, 0, 0, 0));
        }

        [Fact]
        public void ConvertTask_rules_and_deep_clone()
        {
            // The output resolution follows the input until it is set.
            var task = new ConvertTask { in_reso_w = 640, in_reso_h = 480 };
            Assert.Equal((640, 480), (task.out_reso_w, task.out_reso_h));
            // Odd sizes are brought down to even ones, 721 to 720 and 481 to 480.
            task.out_reso_w = 721;
            task.out_reso_h = 481;
            Assert.Equal((720, 480), (task.out_reso_w, task.out_reso_h));
            // With wmv2 the output is capped at 1920x1080, while libx264 keeps 3840.
            task.out_vcname = "wmv2";
            task.out_reso_w = 3840;
            task.out_reso_h = 2160;
            Assert.Equal((1920, 1080), (task.out_reso_w, task.out_reso_h));
            task.out_vcname = "libx264";
            task.out_reso_w = 3840;
            Assert.Equal(3840, task.out_reso_w);
            task.out_framerate = 30;
            Assert.Equal(30, task.out_framerate);
            // A rate of 30 is kept, but 120 is replaced by 25.
            task.out_framerate = 120;
            Assert.Equal(25, task.out_framerate);
            // pts_rate is clamped to the range 0.5 to 2.
            task.pts_rate = 4;
            Assert.Equal(2, task.pts_rate);
            task.pts_rate = 0.1;
            Assert.Equal(0.5, task.pts_rate);

            task.clip_time_list = [new ClipTime { start_time = 1, clip_duration = 2 }];
            task.audioList = [new AudioStreamInfo { index = 1, Profile = 1 }];
            task.sub_info = new SubtitleInfo { subtitles_path = "a.srt" };
            task.crop_rect = new Rectangle(1, 2, 3, 4);
            // DeepClone must copy the lists, their items and the subobjects, so the changes made
            // to the copy below leave the original's clip list, audio profile and subtitle path as
            // they were.
            var copy = task.DeepClone<ConvertTask>();
            Assert.Equal(3840, copy.out_reso_w);
            Assert.Equal(new Rectangle(1, 2, 3, 4), copy.crop_rect);
            // The exact type of a list item survives the copy.
            Assert.IsType<AudioStreamInfo>(copy.audioList[0]);
            copy.clip_time_list.Clear();
            copy.audioList[0].Profile = 2;
            copy.sub_info.subtitles_path = "b.srt";
            Assert.Single(task.clip_time_list);
            Assert.Equal(1, task.audioList[0].Profile);
            Assert.Equal("a.srt", task.sub_info.subtitles_path);
        }

        [Fact]
        public void Windows_calls_run_against_their_stand_ins()
        {
            string name = "";
            // Expects the system name and a non-server result.
            Assert.True(CommonClass.GetOperateSystemName(ref name, out bool server));
            Assert.Equal("Microsoft Windows 10", name);
            Assert.False(server);
            // A drive-letter path and a Unix path both come back unchanged.
            Assert.Equal(@"Z:\video\a.mp4", CommonClass.GetUNCPath(@"Z:\video\a.mp4"));
            Assert.Equal("/tmp/a.mp4", CommonClass.GetUNCPath("/tmp/a.mp4"));
        }
    }
}
