/*
 * Feeds single options through the command-line parser and checks where each value lands in the
 * options context, the converter or the codec dictionary, and which error codes come back. It also
 * covers native dictionary helpers, option setup and teardown, the exit callback, and the private
 * check against overwriting files. xUnit makes a new instance for each test, so every test starts
 * with its own converter and context.
 */
using System.Runtime.InteropServices;
using SyvaVo.Media.FFMpeg;

namespace SyvaVo.Media.FFMpeg.Tests
{
    public class OptionTests
    {
        /// <summary>
        /// Two input files are declared, so stream maps may name file indexes 0 and 1 but not 2.
        /// </summary>
        readonly VideoConvert converter = new VideoConvert { nb_input_files = 2 };
        /// <summary>
        /// The option group gives codec and bit-rate options a dictionary to be written into.
        /// </summary>
        readonly OptionsContext o = new OptionsContext { g = new OptionGroup() };

        /// <summary>
        /// Looks the option up in the FFmpegOption table. The tests expect 1 when the option took
        /// its argument, 0 for a flag, and a negative code on failure.
        /// </summary>
        int Parse(string opt, string arg) => CMDUtils.parse_option(o, opt, arg, FFmpegOption.options, converter);

        static string Get(IntPtr dict, string key)
        {
            IntPtr e = AVUtil.av_dict_get(dict, key, IntPtr.Zero, 0);
            // av_dict_get returns an entry pointer, or zero when the key is absent, so a missing
            // key reads as null.
            return e == IntPtr.Zero ? null : Marshal.PtrToStructure<AVDictionaryEntry>(e).value;
        }

        [Fact]
        public void Options_land_where_the_table_says()
        {
            Assert.Equal(1, Parse("vf", "scale=320:240"));
            Assert.Equal(("v", "scale=320:240"), (o.filters[0].specifier, o.filters[0].u.str));
            Assert.Equal(1, Parse("b:v", "1000k"));
            Assert.Equal(1, Parse("ab", "128k"));
            Assert.Equal(("1000k", "128k"), (Get(o.g.codec_opts, "b:v"), Get(o.g.codec_opts, "b:a")));
            Assert.Equal(1, Parse("vtag", "DX50"));
            Assert.Equal(("v", "DX50"), (o.codec_tags[0].specifier, o.codec_tags[0].u.str));
            Assert.Equal(1, Parse("qscale", "3"));
            Assert.Equal(1, Parse("qscale:a", "2"));
            // A bare qscale gets the "v" specifier, while "qscale:a" keeps "a".
            Assert.Equal([("v", 3.0), ("a", 2.0)], o.qscale.Select(q => (q.specifier, q.u.dbl)));
            Assert.Equal(1, Parse("r", "25"));
            // Unlike qscale, a bare r is stored with an empty specifier.
            Assert.Equal(("", "25"), (o.frame_rates[0].specifier, o.frame_rates[0].u.str));
            Assert.Equal(1, Parse("t", "5000000"));
            Assert.Equal(5000000, o.recording_time);
            Assert.Equal(1, Parse("ar", "48000"));
            Assert.Equal(48000, o.audio_sample_rate[0].u.i);
            Assert.Equal(0, Parse("y", null));
            Assert.Equal(1, converter.file_overwrite);
            Assert.Equal(0, Parse("an", null));
            Assert.Equal(1, o.audio_disable);

            Assert.Equal(1, Parse("channel_layout", "stereo"));
            // The dictionary holds the layout as the number "3", not as the name, and the channel
            // count of 2 is filled in alongside it.
            Assert.Equal("3", Get(o.g.codec_opts, "channel_layout"));
            Assert.Equal(2, o.audio_channels[0].u.i);
            Assert.True(Parse("channel_layout", "no_such_layout") < 0);
            // The codec dictionary is native memory, so it is freed here by hand.
            AVUtil.av_dict_free(ref o.g.codec_opts);
        }

        [Fact]
        public void Bad_options_fail()
        {
            // Three kinds of failure are checked: an unknown name, a missing argument where one is
            // required, and a non-numeric value for a number option.
            Assert.Equal(AVERROR.EINVAL, Parse("no_such_option", "1"));
            Assert.Equal(AVERROR.EINVAL, Parse("vf", null));
            Assert.Equal(AVERROR.EINVAL, Parse("ar", "fast"));
        }

        [Fact]
        public void Maps_and_filter_graphs()
        {
            Assert.Equal(1, Parse("map", "0:v:0"));
            Assert.Equal(1, Parse("map", "1:a:0"));
            Assert.Equal(1, Parse("map", "[v]"));
            Assert.Equal(1, Parse("map", "-1:a:0"));
            // A leading minus marks a map as disabled, so "-1:a:0" becomes file 1 with disabled
            // set to 1. "[v]" has no file part, so it records a link label with file 0.
            Assert.Equal([(0, "v:0", null, 0), (1, "a:0", null, 1), (0, null, "v", 0)], o.stream_maps.Select(m => (m.file_index, m.specifier, m.linklabel, m.disabled)));
            // File 2 does not exist because only two inputs were declared.
            Assert.True(Parse("map", "2:v") < 0);

            Assert.Equal(1, Parse("filter_complex", "[0:v:0]scale=64:48[v]"));
            Assert.Equal(1, converter.nb_filtergraphs);
            Assert.Equal((0, "[0:v:0]scale=64:48[v]"), (converter.filtergraphs[0].index, converter.filtergraphs[0].graph_desc));

            // The graph reads the task's input for its unconnected input and ends in a sink.
            var graph = converter.filtergraphs[0];
            Assert.Equal(0, FFMpegFilter.configure_filtergraph(graph, converter.output_files, Media.Task("unused.mp4"), converter.input_files, 0, converter.input_streams, 0));
            Assert.True(graph.bgraph);
            AVFilterDll.avfilter_graph_free(ref graph.graph);
        }

        [Fact]
        public void Dictionaries_and_option_state()
        {
            IntPtr a = IntPtr.Zero, b = IntPtr.Zero;
            AVUtil.av_dict_set(ref a, "b:v", "1000k", 0);
            AVUtil.av_dict_set(ref a, "b:a", "128k", 0);
            AVUtil.av_dict_set(ref a, "preset", "fast", 0);
            // Stripping turns both "b:v" and "b:a" into "b", so three entries shrink to two, and
            // "b" ends up holding "128k".
            IntPtr stripped = FFmpegOption.strip_specifiers(a);
            Assert.Equal((2, "128k", "fast"), (AVUtil.av_dict_count(stripped), Get(stripped, "b"), Get(stripped, "preset")));
            AVUtil.av_dict_set(ref b, "preset", "x", 0);
            // Every key present in b is taken out of a, which removes "preset" and leaves the two
            // bit-rate entries.
            FFmpegOption.remove_avoptions(ref a, b);
            Assert.Equal((2, null), (AVUtil.av_dict_count(a), Get(a, "preset")));
            AVUtil.av_dict_free(ref a);
            AVUtil.av_dict_free(ref b);
            AVUtil.av_dict_free(ref stripped);

            CMDUtils.init_opts(converter);
            Assert.NotEqual(IntPtr.Zero, converter.sws_opts);
            AVUtil.av_dict_set(ref converter.codec_opts, "b", "1", 0);
            // Teardown frees both dictionaries and sets both pointers back to zero.
            CMDUtils.uninit_opts(converter);
            Assert.Equal((IntPtr.Zero, IntPtr.Zero), (converter.sws_opts, converter.codec_opts));

            int code = 0;
            CMDUtils.register_exit(ret => code = ret);
            // The registered callback receives 3. Once the callback is cleared, exit_program(4)
            // leaves code unchanged and does not throw.
            CMDUtils.exit_program(3);
            CMDUtils.register_exit(null);
            CMDUtils.exit_program(4);
            Assert.Equal(3, code);
        }

        [Fact]
        public void Existing_file_is_kept_unless_y_was_given()
        {
            // The check is private and static, so it is reached through reflection.
            var assert_file_overwrite = typeof(FFmpegOption).GetMethod("assert_file_overwrite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
            string file = Path.Combine(Media.Dir, "existing.bin");
            File.WriteAllText(file, "");
            // Without -y an existing file gives -1, while a path with no file gives 0.
            Assert.Equal(-1, assert_file_overwrite.Invoke(null, [file, converter]));
            Assert.Equal(0, assert_file_overwrite.Invoke(null, [Path.Combine(Media.Dir, "new.bin"), converter]));
            Parse("y", null);
            Assert.Equal(0, assert_file_overwrite.Invoke(null, [file, converter]));
        }
    }
}
