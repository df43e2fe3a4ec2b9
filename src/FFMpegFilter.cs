using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// A complex filter graph (-filter_complex): its description and, once configured, the
    /// native graph.
    /// </summary>
    public class FilterGraph
    {
        public int index;

        public string graph_desc;

        public IntPtr graph;

        public bool bgraph;
    }

    public static class FFMpegFilter
    {
        /// <summary>
        /// Parses fg's description into a new graph, feeds each unconnected input (labelled with a
        /// stream specifier such as "0:v:0") from that stream of the task's input file, ends each
        /// unconnected output in a buffer sink and configures the graph. Returns 0 or a negative
        /// AVERROR code.
        /// </summary>
        public static int configure_filtergraph(FilterGraph fg, List<OutputFile> output_files, ConvertTask task, List<InputFile> input_files, int nb_input_files, List<InputStream> input_streams, int nb_input_streams)
        {
            IntPtr inputs = IntPtr.Zero;
            IntPtr outputs = IntPtr.Zero;
            AVFilterDll.avfilter_graph_free(ref fg.graph);
            fg.graph = AVFilterDll.avfilter_graph_alloc();
            if (fg.graph == IntPtr.Zero)
            {
                return AVERROR.ENOMEM;
            }
            int ret = AVFilterDll.avfilter_graph_parse_ptr(fg.graph, fg.graph_desc, ref inputs, ref outputs, IntPtr.Zero);
            // An AVFilterInOut holds name, filter_ctx, pad_idx and next, each in a pointer's room.
            for (IntPtr io = inputs; ret >= 0 && io != IntPtr.Zero; io = Marshal.ReadIntPtr(io, 3 * IntPtr.Size))
            {
                string label = Marshal.PtrToStringUTF8(Marshal.ReadIntPtr(io)) ?? "";
                string args = string.Format("filename='{0}':streams='{1}'", task.in_file.Replace("'", "'\\''"), label.Substring(label.IndexOf(':') + 1));
                ret = link_filter(fg.graph, new[] { "movie" }, args, IntPtr.Zero, Marshal.ReadIntPtr(io, IntPtr.Size), Marshal.ReadInt32(io, 2 * IntPtr.Size));
            }
            for (IntPtr io = outputs; ret >= 0 && io != IntPtr.Zero; io = Marshal.ReadIntPtr(io, 3 * IntPtr.Size))
            {
                ret = link_filter(fg.graph, new[] { "buffersink", "abuffersink" }, null, Marshal.ReadIntPtr(io, IntPtr.Size), IntPtr.Zero, Marshal.ReadInt32(io, 2 * IntPtr.Size));
            }
            AVFilterDll.avfilter_inout_free(ref inputs);
            AVFilterDll.avfilter_inout_free(ref outputs);
            if (ret >= 0)
            {
                ret = AVFilterDll.avfilter_graph_config(fg.graph, IntPtr.Zero);
            }
            fg.bgraph = ret >= 0;
            return ret;
        }

        /// <summary>
        /// Adds the first of the named filters whose pad 0 links to pad_idx of ctx (as the source
        /// of ctx's input when src is zero, else as the sink of src's output).
        /// </summary>
        private static int link_filter(IntPtr graph, string[] names, string args, IntPtr src, IntPtr dst, int pad_idx)
        {
            int ret = AVERROR.EINVAL;
            foreach (string name in names)
            {
                IntPtr ctx = IntPtr.Zero;
                ret = AVFilterDll.avfilter_graph_create_filter(ref ctx, AVFilterDll.avfilter_get_by_name(name), null, args, IntPtr.Zero, graph);
                if (ret < 0)
                {
                    return ret;
                }
                ret = src != IntPtr.Zero ? AVFilterDll.avfilter_link(src, (uint)pad_idx, ctx, 0) : AVFilterDll.avfilter_link(ctx, 0, dst, (uint)pad_idx);
                if (ret >= 0)
                {
                    return ret;
                }
                // A sink of the other media type: removed, and the next one is tried.
                AVFilterDll.avfilter_free(ctx);
            }
            return ret;
        }
    }
}
