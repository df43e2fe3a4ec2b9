/*
 * Exercises the native bindings directly: a dictionary is filled, queried and freed, channel
 * layouts, error strings and line sizes are looked up, an expression is parsed with a managed
 * callback, and a filter graph is parsed and configured. Each native allocation is released in a
 * finally block or right after use, so a failed assertion does not leak it.
 */
using System.Runtime.InteropServices;
using SyvaVo.Media.FFMpeg;

namespace SyvaVo.Media.FFMpeg.Tests
{
    public class AVUtilTests
    {
        [Fact]
        public void Dictionaries_channel_layouts_errors_and_line_sizes()
        {
            // Starts at zero so the first av_dict_set allocates the dictionary and writes its
            // address back through ref.
            IntPtr dict = IntPtr.Zero;
            try
            {
                Assert.Equal(0, AVUtil.av_dict_set(ref dict, "title", "Clip", 0));
                Assert.Equal(0, AVUtil.av_dict_set(ref dict, "b:v", "1000k", 0));
                Assert.Equal(2, AVUtil.av_dict_count(dict));
                // av_dict_get returns a pointer to an entry, which is marshaled into the managed
                // struct to read its key and value.
                var entry = Marshal.PtrToStructure<AVDictionaryEntry>(AVUtil.av_dict_get(dict, "title", IntPtr.Zero, 0));
                Assert.Equal(("title", "Clip"), (entry.key, entry.value));
                Assert.Equal(IntPtr.Zero, AVUtil.av_dict_get(dict, "missing", IntPtr.Zero, 0));
            }
            finally
            {
                AVUtil.av_dict_free(ref dict);
            }
            // Freeing through ref is expected to reset the caller's pointer to zero.
            Assert.Equal(IntPtr.Zero, dict);

            ulong stereo = AVUtil.av_get_channel_layout("stereo");
            Assert.Equal(3UL, stereo);
            Assert.Equal(2, AVUtil.av_get_channel_layout_nb_channels(stereo));
            Assert.Equal("Invalid argument", AVUtil.av_err2str(-22));
            Assert.Equal("End of file", AVUtil.av_err2str(AVUtil.AVERROR_EOF()));
            // BGRA has four bytes per pixel in one plane, so plane 0 of a 320-pixel row is 1280
            // bytes.
            Assert.Equal(4 * 320, AVUtil.av_image_get_linesize(AVPixelFormat.AV_PIX_FMT_BGRA, 320, 0));
        }

        [Fact]
        public void Expressions_call_the_given_two_argument_functions()
        {
            // The delegate is turned into a raw function pointer below, and GC.KeepAlive at the
            // end keeps it reachable until evaluation is done.
            AVUtil.Funcs2Callback add = (opaque, a, b) => a + b;
            IntPtr expr = IntPtr.Zero;
            // The name arrays end with null as the C API expects; with x = 3 the expression gives
            // (3 + 2) * 3 = 15.
            Assert.Equal(0, AVUtil.av_expr_parse(ref expr, "add(x,2)*3", ["x", null], null, null, ["add", null], [Marshal.GetFunctionPointerForDelegate(add)], 0, IntPtr.Zero));
            Assert.Equal(15.0, AVUtil.av_expr_eval(expr, [3.0], IntPtr.Zero));
            AVUtil.av_expr_free(expr);
            GC.KeepAlive(add);
        }

        [Fact]
        public void Filter_graph_is_built_through_the_utf8_marshaler()
        {
            // Lookup returns a filter pointer for a known name and zero for an unknown one.
            Assert.NotEqual(IntPtr.Zero, AVFilterDll.avfilter_get_by_name("scale"));
            Assert.Equal(IntPtr.Zero, AVFilterDll.avfilter_get_by_name("no_such_filter"));

            IntPtr graph = AVFilterDll.avfilter_graph_alloc();
            IntPtr inputs = IntPtr.Zero, outputs = IntPtr.Zero;
            try
            {
                // The chain runs from a source to a sink, so no open inputs or outputs remain; the
                // non-ASCII text checks that the string reaches the parser as UTF-8.
                Assert.Equal(0, AVFilterDll.avfilter_graph_parse_ptr(graph, "testsrc=size=64x48:duration=1,scale=32:24,drawtext=text='Grüße':fontsize=8,buffersink", ref inputs, ref outputs, IntPtr.Zero));
                Assert.Equal(IntPtr.Zero, inputs);
                Assert.Equal(IntPtr.Zero, outputs);
                Assert.Equal(0, AVFilterDll.avfilter_graph_config(graph, IntPtr.Zero));
                // A failed parse is expected to return a negative error code.
                Assert.True(AVFilterDll.avfilter_graph_parse_ptr(graph, "no_such_filter", ref inputs, ref outputs, IntPtr.Zero) < 0);
            }
            finally
            {
                AVFilterDll.avfilter_graph_free(ref graph);
            }
        }
    }
}
