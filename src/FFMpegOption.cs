/*
 * Builds the option layer of a command-line style media converter on top of native FFmpeg calls.
 * The options table maps each switch either to a named field or to a handler. Most handlers
 * rewrite a legacy switch into stream-specifier form, such as "-vcodec" to "codec:v", and parse it
 * again through CMDUtils.parse_option with the same table. Parsed options collect in OptionGroup
 * objects: add_opt files each option in the global or current group, finish_group closes the
 * current group and hands it the converter's pending dictionaries, and uninit_parse_context frees
 * them. Other helpers copy chapters between format contexts, dump attachment extradata, add output
 * streams and build per-stream dictionaries, working on Marshal copies of native structs and
 * writing changed copies back with StructureToPtr.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvaVo.Media.FFMpeg
{
    public static partial class FFmpegOption
    {
        public delegate int OpenFileCallback(OptionsContext op, string str, VideoConvert converter);

        public static HWAccel[] hwaccels = null;
        /// <summary>
        /// Option table consulted by CMDUtils.parse_option and re-entered by the handlers below.
        /// Each entry names a switch and carries either off, a field name given as a string, or
        /// func_arg, a handler called with the switch and its value; flags holds the option's bits.
        /// Several switches share a target: "c" and "codec" both name codec_names, and
        /// "filter_complex" and "lavfi" share one handler, so changing one target changes both
        /// switches. The final element is default(OptionDef), not a real switch.
        /// </summary>
        public static OptionDef[] options = 
        {
    /* main options */
   new OptionDef { name= "b", flags= 532497, u= new U{ func_arg=opt_bitrate}, help= "video bitrate (please use -b:v)", argname= "bitrate" },
    new OptionDef { name="r", flags= 819225, u=new U { off="frame_rates" }, help="set frame rate (Hz value, fraction or abbreviation)", argname="rate" },
    new OptionDef { name="ab", flags= 532497, u=new U { func_arg= opt_bitrate}, help="audio bitrate (please use -b:a)", argname="bitrate" },
    new OptionDef { name="ar", flags= 819345, u=new U { off="audio_sample_rate"}, help="set audio sampling rate (in Hz)", argname="rate" },
    new OptionDef { name="ac", flags= 819345, u=new U { off ="audio_channels"}, help="set number of audio channels", argname="channels" },
    new OptionDef { name="ss", flags= 868353, u=new U { off = "start_time"}, help="set the start time offset", argname="time_off" },
    new OptionDef { name="t", flags= 868353, u= new U{off= "recording_time"}},
    new OptionDef { name="to", flags  =606209, u=new U { off="stop_time"}, help="record or transcode stop time", argname="time_stop" },
    new OptionDef { name="vf", flags = 532497, u=new U { func_arg = opt_video_filters}, help="set video filters", argname="filter_graph" },
    new OptionDef { name= "filter", flags= 557065, u=new U { off="filters"}, help="set stream filtergraph", argname="filter_graph"},
    new OptionDef { name= "s", flags =819737, u= new U{off= "frame_sizes"}, help="set frame size (WxH or abbreviation)", argname="size" },
    new OptionDef { name= "aspect", flags= 557081, u=new U{off="frame_aspect_ratios"}, help="set aspect ratio (4:3, 16:9 or 1.3333, 1.7777)", argname="aspect"},
    new OptionDef { name ="filter_complex", flags=5, u=new U { func_arg= opt_filter_complex}, help="create a complex filtergraph", argname="graph_description" },
    new OptionDef { name ="lavfi", flags=5, u=new U { func_arg= opt_filter_complex}, help="create a complex filtergraph", argname="graph_description" },
    new OptionDef { name= "vol", flags= 161, u=new U { off="audio_volume" }, help="change audio volume (256=normal)" , argname="volume"},
   new OptionDef { name= "af", flags = 532513, u=new U { func_arg=opt_audio_filters}, help="set audio filters", argname="filter_graph"  },
    new OptionDef { name="map", flags =532485, u=new U { func_arg = opt_map}, help="set input stream mapping", argname="[-]input_file_id[:stream_specifier][,sync_file_id[:stream_specifier]]"  },
    new OptionDef { name="map_chapters", flags=540805, u=new U { off="chapters_input_file"}, help="set chapters mapping", argname="input_file_index"},
    new OptionDef { name="scodec", flags= 795137, u=new U { func_arg= opt_subtitle_codec}, help="force subtitle codec ('copy' to copy stream)", argname="codec" },
    new OptionDef { name ="codec", flags = 819209, u=new U { off="codec_names"}, help="codec name", argname="codec" },
    new OptionDef { name="f", flags= 802825, u=new U { off="format"}, help="force format", argname="fmt" },
    new OptionDef { name="y", flags=2, u=new U { off="file_overwrite"}, help="overwrite output files" },
    new OptionDef { name="vframes", flags = 532497, u=new U { func_arg= opt_video_frames}, help="set the number of video frames to record", argname="number" },
    new OptionDef { name="an", flags= 802850, u=new U { off="audio_disable" }, help="disable audio" },
    new OptionDef { name="vn", flags= 802834, u= new U { off= "video_disable"}, help="disable video" },
    new OptionDef { name="sn", flags= 803330, u= new U { off = "subtitle_disable"}, help="disable subtitle" },
    new OptionDef { name= "vcodec", flags  =794641, u= new U { func_arg= opt_video_codec}, help="force video codec ('copy' to copy stream)", argname="codec" },
    new OptionDef { name = "acodec", flags= 794657, u=new U { func_arg= opt_audio_codec}, help="force audio codec ('copy' to copy stream)", argname="codec" },
     new OptionDef { name = "qscale", flags= 532485, u=new U { func_arg = opt_qscale}, help="use fixed quality scale (VBR)", argname="q" },
    new OptionDef { name= "q", flags= 688133, u=new U { off="qscale" }, help="use fixed quality scale (VBR)", argname="q" },
    new OptionDef { name= "channel_layout", flags = 794661, u=new U { func_arg= opt_channel_layout}, help="set channel layout", argname="layout" },
    new OptionDef { name="frames", flags= 558081, u=new U { off="max_frames"}, help="set the number of frames to output", argname="number" },
    new OptionDef { name= "pix_fmt", flags = 819229, u=new U { off="frame_pix_fmts"}, help="set pixel format", argname="format" },
     new OptionDef { name= "apre", flags= 532517, u=new U { func_arg = opt_preset}, help="set the audio options to the indicated preset", argname="preset" },
     new OptionDef { name= "vpre", flags = 532501, u=new U { func_arg = opt_preset}, help="set the audio options to the indicated preset", argname="preset" },
    new OptionDef { name ="spre", flags=532997, u=new U { func_arg = opt_preset}, help="set the audio options to the indicated preset", argname="preset" },
    new OptionDef { name= "deinterlace", flags= 22, u=new U { off="do_deinterlace" }, help="this option is deprecated, use the yadif filter instead" },
    new OptionDef { name="c", flags=819209, u=new U { off="codec_names"}, help="codec name", argname="codec" },
    new OptionDef { name= "shortest", flags= 540678, u=new U { off="shortest"}, help="finish encoding within shortest input" },
    new OptionDef { name= "vtag", flags = 532501, u=new U { func_arg=opt_old2new}, help="force video tag/fourcc", argname="fourcc/tag" },
    new OptionDef { name="tag", flags= 819213, u=new U { off="codec_tags"}, help="force video tag/fourcc", argname="fourcc/tag" },
    default(OptionDef),
        };

        /// <summary>
        /// Group kinds for the parse context. The input file group is opened by the separator "i",
        /// while the output file group has a null sep, so match_group_separator never returns its
        /// index.
        /// </summary>
        public static OptionGroupDef[] groups = new[]
        {
            new OptionGroupDef { name="output file", sep=null, flags=524288},
            new OptionGroupDef { name="input file", sep="i", flags=262144},
        };

        // options that are used as global options
        static OptionGroupDef global_group = null;

        /// <summary>
        /// Deletes from dictionary a every key that is present in b. An av_dict_get call with an
        /// empty key and AV_DICT_IGNORE_SUFFIX matches any entry, so passing the previous result t
        /// walks the whole of b. Setting a key to null with av_dict_set removes it from a, and
        /// AV_DICT_MATCH_CASE makes that match case-sensitive. Example: a={b:v, g} and b={g} leave
        /// a={b:v}; b itself is not changed.
        /// </summary>
        public static unsafe void remove_avoptions(ref IntPtr a, IntPtr b)
        {
            IntPtr t = IntPtr.Zero;

            while ((t = AVUtil.av_dict_get(b, "", t, (int)AV_DICT.AV_DICT_IGNORE_SUFFIX)) != IntPtr.Zero)
            {
                AVDictionaryEntry kv = (AVDictionaryEntry)System.Runtime.InteropServices.Marshal.PtrToStructure(t, typeof(AVDictionaryEntry));
                AVUtil.av_dict_set(ref a, kv.key, null, (int)AV_DICT.AV_DICT_MATCH_CASE);
            }
        }

        /// <summary>
        /// Writes a stream's codec extradata to a file. Returns 0 on success or when there is
        /// nothing to write, and -1 otherwise.
        /// </summary>
        static unsafe int dump_attachment(IntPtr pst, string filename, VideoConvert converter)
        {
            IntPtr a = IntPtr.Zero;
            IntPtr t;
            // These are Marshal copies of the native stream and codec context; nothing read here
            // is written back.
            AVStream st = (AVStream)System.Runtime.InteropServices.Marshal.PtrToStructure(pst, typeof(AVStream));
            AVCodecContext avctx = (AVCodecContext)System.Runtime.InteropServices.Marshal.PtrToStructure(st.codec, typeof(AVCodecContext));

            // Empty extradata is reported but counts as success, so the caller carries on.
            if (avctx.extradata_size == 0)
            {
                // The stream is labelled with the index of the last input file, which names the
                // right file only when the stream belongs to the most recently opened input.
                System.Console.Write("No extradata to dump in stream #{0}:{1}.\n", converter.nb_input_files - 1, st.index);
                return 0;
            }

            // Without an explicit name, the stream's own "filename" metadata tag is used.
            if (string.IsNullOrEmpty(filename))
            {
                if ((t = AVUtil.av_dict_get(st.metadata, "filename", IntPtr.Zero, 0)) != IntPtr.Zero)
                {
                    filename = ((AVDictionaryEntry)System.Runtime.InteropServices.Marshal.PtrToStructure(t, typeof(AVDictionaryEntry))).value;
                }
            }

            if (string.IsNullOrEmpty(filename))
            {

                System.Console.Write("No filename specified and no 'filename' tag" +
                " in stream #{0}:{1}.\n", converter.nb_input_files - 1, st.index);
                return -1;
            }

            // An existing file is not replaced unless the "y" switch set file_overwrite.
            if (assert_file_overwrite(filename, converter) == -1)
            {
                return -1;
            }

            byte[] buffer = Encoding.UTF8.GetBytes(filename);
            // The name is passed as UTF-8 bytes and opened for writing, with the converter's
            // int_cb as the interrupt callback.
            if (AVFormatDll.avio_open2(ref a, buffer, StaticField.AVIO_FLAG_WRITE, ref converter.int_cb, IntPtr.Zero) < 0)
            {
                System.Console.Write("Could not open file {0} for writing.\n", filename);
                return -1;
            }
            // The whole extradata is written in one call and flushed before closing, so buffered
            // bytes reach the file.
            AVFormatDll.avio_write(a, avctx.extradata, avctx.extradata_size);

            AVFormatDll.avio_flush(a);
            AVFormatDll.avio_close(a);
            return 0;
        }

        /// <summary>
        /// Releases what a parse context holds. For each group in each group list it drops the
        /// option list, frees the codec, format, resample and swr dictionaries and the sws context,
        /// then drops the group lists and the current and global option lists. It ends with the
        /// converter's own pending options via CMDUtils.uninit_opts. The dictionaries freed here
        /// are the ones finish_group moved into each group, which is why finish_group clears the
        /// converter's pointers.
        /// </summary>
        public static unsafe void uninit_parse_context(ref OptionParseContext octx, VideoConvert converter)
        {
            int i;
            for (i = 0; i < octx.nb_groups; i++)
            {


                int j;
                OptionGroupList l = octx.groups[i];

                for (j = 0; j < l.nb_groups; j++)
                {
                    l.groups[j].opts = null;
                    AVUtil.av_dict_free(ref l.groups[j].codec_opts);
                    AVUtil.av_dict_free(ref l.groups[j].format_opts);
                    AVUtil.av_dict_free(ref l.groups[j].resample_opts);


                    SwsCale.sws_freeContext(l.groups[j].sws_opts);

                    AVUtil.av_dict_free(ref l.groups[j].swr_opts);


                }
                l.groups = null;
            }
            octx.groups = null;

            octx.cur_group.opts = null;
            octx.global_opts.opts = null;

            CMDUtils.uninit_opts(converter);
            return;
        }

        /// <summary>
        /// Handles "-b" and "-ab" by writing straight into the current group's codec_opts rather
        /// than setting a table field: "ab 128k" becomes b:a=128k and "b 1M" becomes b:v=1M. Any
        /// other switch name routed here is stored unchanged under its own name. Always returns 0;
        /// the value is not checked.
        /// </summary>
        public static int opt_bitrate(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            if (string.Compare(opt, "ab") == 0)
                AVUtil.av_dict_set(ref optctx.g.codec_opts, "b:a", arg, 0);
            else if (string.Compare(opt, "b") == 0)
                AVUtil.av_dict_set(ref optctx.g.codec_opts, "b:v", arg, 0);
            else
            {
                AVUtil.av_dict_set(ref optctx.g.codec_opts, opt, arg, 0);
            }
            return 0;
        }

        /// <summary>
        /// The handlers below rewrite legacy switches to the specifier form and parse them again
        /// through the table with the same value, so each returns whatever CMDUtils.parse_option
        /// gives for the new name. For example, "-vframes 100" becomes "frames:v 100".
        /// </summary>
        static int opt_video_frames(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "frames:v", arg, options, obj);
        }

        public static int opt_video_filters(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "filter:v", arg, options, obj);
        }

        public static int opt_audio_filters(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "filter:a", arg, options, obj);
        }

        static int opt_subtitle_codec(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "codec:s", arg, options, obj);
        }

        static int opt_video_codec(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "codec:v", arg, options, obj);
        }

        static int opt_audio_codec(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return CMDUtils.parse_option(optctx, "codec:a", arg, options, obj);
        }

        /// <summary>
        /// Maps "qscale" to "q:v". A suffixed form keeps its suffix: "qscale:a" loses its first six
        /// characters, which gives "q:a".
        /// </summary>
        static int opt_qscale(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            if (string.Compare(opt, "qscale") == 0)
                return CMDUtils.parse_option(optctx, "q:v", arg, options, obj);
            else
            {
                string p = "q" + opt.Substring(6);
                return CMDUtils.parse_option(optctx, p, arg, options, obj);
            }
        }

        static int opt_preset(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            return 0;
        }

        /// <summary>
        /// Moves a one-letter stream type prefix into a specifier, so "vtag" becomes "tag:v". This
        /// relies on opt having at least one character.
        /// </summary>
        static int opt_old2new(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            string s = string.Format("{0}:{1}", opt.Substring(1), opt[0]);
            return CMDUtils.parse_option(optctx, s, arg, options, obj);
        }

        static object get_preset_file(string filename, int filename_size, string preset_name, int is_path, string codec_name)
        {
            return null;
        }

        /// <summary>
        /// Copies dict into a new dictionary, cutting each key at its first ':'. A NUL is placed at
        /// the colon, so the native side, which reads the key as a C string, sees "b" for "b:v".
        /// Keys that collapse together overwrite each other, because av_dict_set with flags 0
        /// replaces an existing key: with b:v=1M then b:a=128k, the result holds b=128k. Returns
        /// IntPtr.Zero for an empty dict; the caller owns the result.
        /// </summary>
        public static IntPtr strip_specifiers(IntPtr dict)
        {
            IntPtr e = IntPtr.Zero;
            IntPtr ret = IntPtr.Zero;
            AVDictionaryEntry ave;
            while ((e = AVUtil.av_dict_get(dict, "", e, (int)AV_DICT.AV_DICT_IGNORE_SUFFIX)) != IntPtr.Zero)
            {
                ave = (AVDictionaryEntry)System.Runtime.InteropServices.Marshal.PtrToStructure(e, typeof(AVDictionaryEntry));
                int pIndex = ave.key.IndexOf(':');
                StringBuilder pval = new StringBuilder(ave.key);
                if (pIndex >= 0)
                {
                    pval[pIndex] = '\0';
                }
                AVUtil.av_dict_set(ref ret, pval.ToString(), ave.value, 0);
            }
            return ret;
        }

        /// <summary>
        /// Fills in a missing channel layout on the input decoder from its channel count. Returns 1
        /// when the layout was already set or has now been guessed. Returns 0 when the count
        /// exceeds ist.guess_layout_max or no default layout exists for that count.
        /// </summary>
        public static int guess_input_channel_layout(InputStream ist)
        {
            AVCodecContext dec = (AVCodecContext)System.Runtime.InteropServices.Marshal.PtrToStructure(ist.dec_ctx, typeof(AVCodecContext));
            if (dec.channel_layout == 0)
            {
                IntPtr buf = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
                try
                {
                    if (dec.channels > ist.guess_layout_max)
                    {
                        return 0;
                    }
                    // The guessed layout is written back into the native decoder context before
                    // the zero test, so a zero result is stored as well.
                    dec.channel_layout = (ulong)AVUtil.av_get_default_channel_layout(dec.channels);

                    System.Runtime.InteropServices.Marshal.StructureToPtr(dec, ist.dec_ctx, true);
                    if (dec.channel_layout == 0)
                        return 0;
                    AVUtil.av_get_channel_layout_string(buf, 256, dec.channels, dec.channel_layout);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buf);
                }
            }
            return 1;
        }

        /// <summary>
        /// Builds one options dictionary per stream of s, indexed like s.streams. Each dictionary
        /// is filtered from codec_opts for that stream's codec id by CMDUtils.filter_codec_opts.
        /// Returns null when the context has no streams.
        /// </summary>
        public static unsafe IntPtr[] setup_find_stream_info_opts(ref AVFormatContext s, IntPtr codec_opts)
        {
            if (s.nb_streams <= 0)
                return null;
            int i;
            IntPtr[] opts = new IntPtr[s.nb_streams];
            if (opts == null)
                return null;

            // s.streams is a native array of stream pointers; it is copied once into sts so that
            // each pointer can be read by index.
            IntPtr[] sts = new IntPtr[s.nb_streams];
            if (s.nb_streams > 0)
                System.Runtime.InteropServices.Marshal.Copy(s.streams, sts, 0, (int)s.nb_streams);

            for (i = 0; i < s.nb_streams; i++)
            {
                AVStream st = (AVStream)System.Runtime.InteropServices.Marshal.PtrToStructure(sts[i], typeof(AVStream));
                AVCodecContext codec = (AVCodecContext)System.Runtime.InteropServices.Marshal.PtrToStructure(st.codec, typeof(AVCodecContext));
                opts[i] = CMDUtils.filter_codec_opts(codec_opts, codec.codec_id, ref s, sts[i], IntPtr.Zero);
            }
            return opts;
        }

        static void uninit_options(OptionsContext o)
        {
            if (options == null ||
            options.Length == 0)
                return;
            int index = 0;
            OptionDef po = options[index];
            while (++index < options.Length)
            {
                OptionDef po1 = options[index];
            }
        }

        /// <summary>
        /// Sets the values that mean a switch was not given. The start_time of MinValue and
        /// recording_time of MaxValue are the same sentinels that copy_chapters tests on an output
        /// file, where they mean no start offset and no length limit.
        /// </summary>
        static void init_options(OptionsContext o)
        {
            o.stop_time = long.MaxValue;
            o.mux_max_delay = 0.7f;
            o.start_time = long.MinValue;
            o.recording_time = long.MaxValue;
            o.limit_filesize = ulong.MaxValue;
            o.chapters_input_file = int.MaxValue;
            o.accurate_seek = 1;
        }

        /// <summary>
        /// Takes the next argument and advances optindex past it; a null entry gives EINVAL. An
        /// optindex past the end of argv makes the List indexer throw rather than return an error.
        /// </summary>
        static int GET_ARG(out string arg,List<string> argv,ref int optindex)
        {
            arg = argv[optindex++];
            if (arg == null)
                return AVERROR.EINVAL;
            return 0;
        }

        /// <summary>
        /// Returns AV_DICT_APPEND for an AVOption of flags type and 0 otherwise. Used as the
        /// av_dict_set flags, this makes repeated flag values append instead of replacing.
        /// </summary>
        static int FLAGS(ref AVOption o)
        {
            if (o.type != (AVOptionType)FF_OPT_TYPE.FF_OPT_TYPE_FLAGS)
                return 0;
            return (int)AV_DICT.AV_DICT_APPEND;
        }

        /// <summary>
        /// Files a parsed option under the global group when its flags share no bit with the mask
        /// 57344, and otherwise under the group currently being built. The option list is created
        /// on first use, and nb_opts is kept equal to its length. Duplicates are kept in order;
        /// nothing is merged.
        /// </summary>
        static void add_opt(ref OptionParseContext octx, OptionDef opt, string key, string val)
        {
            OptionGroup g = (opt.flags & 57344) == 0? octx.global_opts: octx.cur_group;
            if (g.opts==null)
            {
                g.opts = new List<Option>();
            }
            Option ot = new Option();
            ot.opt = opt;
            ot.key = key;
            ot.val = val;
            g.opts.Add(ot);
            g.nb_opts++;
        }

        /// <summary>
        /// Returns the index of the first group definition whose separator equals opt exactly, or
        /// -1 when none does. Entries with a null sep never match.
        /// </summary>
        static int match_group_separator(OptionGroupDef[] groups, int nb_groups, string opt)
        {
            int i;

            for (i = 0; i< nb_groups; i++)
            {
                OptionGroupDef p = groups[i];
                if (p.sep != null && string.Compare(p.sep, opt) == 0)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Closes the group being built and appends it, with arg as its argument, to the list for
        /// group_idx. The new group takes over the current option list and the converter's pending
        /// codec, format, resample, sws and swr options. The converter's pointers are then cleared,
        /// so each dictionary is held by one group alone and uninit_parse_context frees it once.
        /// After that, CMDUtils.init_opts prepares the converter for the next group, and a fresh
        /// cur_group starts collecting.
        /// </summary>
        static void finish_group(ref OptionParseContext octx, int group_idx, string arg, VideoConvert converter)
        {
            OptionGroupList l = octx.groups[group_idx];
            OptionGroup g = new OptionGroup();
            if (l.groups == null)
                l.groups = new List<OptionGroup>();
            l.groups.Add(g);
            l.nb_groups++;

            g.arg = arg;
            g.group_def = l.group_def;
             g.sws_opts = converter.sws_opts;
            g.swr_opts = converter.swr_opts;
            g.nb_opts = octx.cur_group.nb_opts;
            g.codec_opts = converter.codec_opts;
            g.format_opts = converter.format_opts;
            g.resample_opts = converter.resample_opts;
            g.opts = octx.cur_group.opts;

            converter.codec_opts = IntPtr.Zero;
            converter.format_opts = IntPtr.Zero;
            converter.resample_opts =IntPtr.Zero;
            converter.sws_opts = IntPtr.Zero;
            converter.swr_opts = IntPtr.Zero;
            CMDUtils.init_opts(converter);

            octx.cur_group = new OptionGroup();
        }

        /// <summary>
        /// Appends the input file's chapters to the output context, shifted and clipped to the
        /// output's start time and recording time. Returns 0 on success, -1 when either context is
        /// missing, or ENOMEM.
        /// </summary>
        static unsafe int copy_chapters(InputFile ifile, OutputFile ofile, int copy_metadata)
        {
            int i;
            if (ofile.ctx==IntPtr.Zero)
                return -1;
            AVFormatContext iCtx;
            AVFormatContext oc = (AVFormatContext)System.Runtime.InteropServices.Marshal.PtrToStructure(ofile.ctx, typeof(AVFormatContext));

            if (ifile.ctx== IntPtr.Zero)
                return -1;
            iCtx = (AVFormatContext)System.Runtime.InteropServices.Marshal.PtrToStructure(ifile.ctx, typeof(AVFormatContext));
            // The chapter pointer array is grown up front for the case where every input chapter
            // is kept; av_realloc_f takes an element count and an element size.
            IntPtr p = AVUtil.av_realloc_f(oc.chapters, iCtx.nb_chapters + oc.nb_chapters, (uint)System.IntPtr.Size);
            if (p == IntPtr.Zero)
                return AVERROR.ENOMEM;
            oc.chapters = p;
            IntPtr[] chapters = new IntPtr[iCtx.nb_chapters];
            if(iCtx.nb_chapters>0)
            System.Runtime.InteropServices.Marshal.Copy(iCtx.chapters, chapters,0, (int)iCtx.nb_chapters);

            for (i = 0; i < iCtx.nb_chapters; i++)
            {
                IntPtr pInChapter = chapters[i];
                // An unset output start time, MinValue, counts as 0.
                long start_time = (ofile.start_time == long.MinValue ? 0 : ofile.start_time);
                IntPtr pOutChapter;
                AVChapter st = (AVChapter)System.Runtime.InteropServices.Marshal.PtrToStructure(pInChapter, typeof(AVChapter));


                // ts_off is the output start minus the input's timestamp offset, converted from
                // AV_TIME_BASE units to the chapter's time base. Example: a 10 s start is
                // 10,000,000 microseconds, so with ts_offset 0 and a time base of 1/1000, ts_off
                // is 10000.
                long ts_off = AVUtil.av_rescale_q(start_time - ifile.ts_offset, AVUtil.AV_TIME_BASE_Q(), st.time_base);
                long rt = (ofile.recording_time == long.MaxValue ? long.MaxValue :
                                          AVUtil.av_rescale_q(ofile.recording_time, AVUtil.AV_TIME_BASE_Q(), st.time_base));


                // A chapter that ends before the window is skipped, and the first chapter that
                // starts after the window's end stops the loop, which assumes chapters come in
                // start order. Example: with ts_off 10000 and no recording time, a chapter
                // spanning 5000..20000 is kept as 0..10000.
                if (st.end < ts_off)
                    continue;
                if (rt != long.MaxValue && st.start > rt + ts_off)
                    break;
                // Each kept chapter is a new zeroed native AVChapter. It is filled in through a
                // managed copy, and that copy is written back before its pointer is stored.
                pOutChapter = AVUtil.av_mallocz((uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(AVChapter)));
                if (pOutChapter == IntPtr.Zero)
                    return AVERROR.ENOMEM;
                AVChapter ch = (AVChapter)System.Runtime.InteropServices.Marshal.PtrToStructure(pOutChapter, typeof(AVChapter));
                ch.id = st.id;
                ch.time_base = st.time_base;

                ch.start = CommonClass.FFMAX(0,         st.start - ts_off);
                ch.end = CommonClass.FFMIN(rt, st.end - ts_off);

                if (copy_metadata != 0)
                    AVUtil.av_dict_copy(out ch.metadata, st.metadata, 0);

                System.Runtime.InteropServices.Marshal.StructureToPtr(ch, pOutChapter, false);
                // The pointer goes into the next free slot, and nb_chapters is incremented in the
                // managed copy oc.
                System.Runtime.InteropServices.Marshal.WriteIntPtr(oc.chapters, (int)oc.nb_chapters++*System.IntPtr.Size, pOutChapter);
            }

            // oc is a managed copy, so the new chapters pointer and count reach the native context
            // only through this write.
            System.Runtime.InteropServices.Marshal.StructureToPtr(oc, ofile.ctx, true);
            
            return 0;
        }

        /// <summary>
        /// Adds an attachment stream that is copied rather than encoded: stream_copy is set, and
        /// the encoder is marked finished from the start. Returns -1 if the stream cannot be
        /// created.
        /// </summary>
        static int new_attachment_stream(OptionsContext o, ref AVFormatContext oc, int source_index, out OutputStream ost, VideoConvert converter)
        {
            if (new_output_stream(o, ref oc, AVMediaType.AVMEDIA_TYPE_ATTACHMENT, source_index, out ost, converter) == -1)
                return -1;
            ost.stream_copy = 1;
            ost.finished = OSTFinished.ENCODER_FINISHED;
            return 0;
        }

        static int get_preset_file_2(string preset_name, string codec_name, ref IntPtr s)
        {
            return -1;
        }

        /// <summary>
        /// Selects the metadata dictionary for a specifier type: 'g' is the global metadata, while
        /// 'c' and 'p' are the chapter and the program at index, each checked against its count.
        /// All three end in case 's', which returns 0; for 's' itself, meta is left as passed in.
        /// Any other type, or a bad index, returns -1.
        /// </summary>
        static int SET_DICT(char type, ref IntPtr meta, ref AVFormatContext context, int index)
        {
            switch (type)
            {
                case 'g':
                    meta = context.metadata;
                    goto case 's';
                case 'c':
                    if (METADATA_CHECK_INDEX(index, context.nb_chapters, "chapter") == -1)
                        return -1;
                    {
                        // context.chapters is a native array of pointers, so the entry is read at
                        // index times the pointer size before the AVChapter is copied out.
                        AVChapter pAVChapter = (AVChapter)System.Runtime.InteropServices.Marshal.PtrToStructure(System.Runtime.InteropServices.Marshal.ReadIntPtr(context.chapters, index * System.IntPtr.Size), typeof(AVChapter));
                        meta = pAVChapter.metadata;
                    }
                    goto case 's';
                case 'p':
                    if (METADATA_CHECK_INDEX(index, context.nb_programs, "program") == -1)
                        return -1;
                    {
                        AVProgram pAVProgram = (AVProgram)System.Runtime.InteropServices.Marshal.PtrToStructure(System.Runtime.InteropServices.Marshal.ReadIntPtr(context.programs, index * System.IntPtr.Size), typeof(AVProgram));
                        meta = pAVProgram.metadata;
                    }
                    goto case 's';
                default:
                    return -1;
                case 's':
                    return 0;
            }

        }

        /// <summary>
        /// Configures, in index order, each filter graph whose bgraph flag is clear, passing it the
        /// converter's files and streams. The first negative result is returned at once, and later
        /// graphs are left untouched.
        /// </summary>
        static int configure_complex_filters(VideoConvert converter)
        {
            int i,ret = 0;
            for (i = 0; i < converter.nb_filtergraphs; i++)
            {
                if (!converter.filtergraphs[i].bgraph)
                    if ((ret = FFMpegFilter.configure_filtergraph(converter.filtergraphs[i], converter.output_files, converter.converttask, converter.input_files, converter.nb_input_files, converter.input_streams, converter.nb_input_streams)) < 0)
                        return ret;
            }
            return 0;
        }

        /// <summary>
        /// -map: a stream of an input file ("0:v:0", "1:a"), a filter graph output ("[v]"), or,
        /// with a leading '-', disables the maps already given for those streams.
        /// </summary>
        static int opt_map(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            // A leading '-' marks a negative map. "[v]" adds a map with linklabel "v", and a
            // missing ']' gives EINVAL.
            var converter = (VideoConvert)obj;
            bool negative = arg.StartsWith("-");
            string map = negative ? arg.Substring(1) : arg;
            if (optctx.stream_maps == null)
                optctx.stream_maps = new List<StreamMap>();
            if (map.StartsWith("["))
            {
                int end = map.IndexOf(']');
                if (end < 0)
                {
                    System.Console.Write("Invalid output link label: {0}.\n", map);
                    return AVERROR.EINVAL;
                }
                optctx.stream_maps.Add(new StreamMap { linklabel = map.Substring(1, end - 1) });
                return 0;
            }
            // Otherwise, the text before the first ':' must be the index of an already opened
            // input file, and the rest is the stream specifier. "1:a" gives file 1 with specifier
            // "a", and "0" gives file 0 with an empty specifier.
            int p = map.IndexOf(':');
            int file_idx = 0;
            if (!CommonClass.atoi(p < 0 ? map : map.Substring(0, p), ref file_idx) || file_idx < 0 || file_idx >= converter.nb_input_files)
            {
                System.Console.Write("Invalid input file index: {0}.\n", file_idx);
                return AVERROR.EINVAL;
            }
            string spec = p < 0 ? "" : map.Substring(p + 1);
            // A negative map adds no entry. It sets disabled on maps already given for that file
            // whose specifier matches, or on all of that file's maps when the specifier is empty,
            // so it affects only earlier -map switches. Example: "-1:a" after "-map 1:a" disables
            // that map.
            if (negative)
            {
                foreach (StreamMap m in optctx.stream_maps)
                    if (m.file_index == file_idx && (spec == "" || m.specifier == spec))
                        m.disabled = 1;
            }
            else
                optctx.stream_maps.Add(new StreamMap { file_index = file_idx, specifier = spec });
            return 0;
        }

        /// <summary>
        /// -filter_complex: adds a filter graph with that description to the engine.
        /// </summary>
        static int opt_filter_complex(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            // The graph's index is the count before the increment, so it equals the graph's
            // position in filtergraphs while that list and nb_filtergraphs stay in step. The
            // description is only stored here; configure_complex_filters later passes the graph to
            // FFMpegFilter.configure_filtergraph.
            var converter = (VideoConvert)obj;
            converter.filtergraphs.Add(new FilterGraph { index = converter.nb_filtergraphs++, graph_desc = arg });
            return 0;
        }

        /// <summary>
        /// -channel_layout: sets the codec option to the layout's value and -ac to its channel
        /// count, for the same stream specifier.
        /// </summary>
        static int opt_channel_layout(OptionsContext optctx, string opt, string arg, BaseClass obj)
        {
            // A name that av_get_channel_layout does not recognize yields 0, which gives EINVAL.
            ulong layout = AVUtil.av_get_channel_layout(arg);
            if (layout == 0)
            {
                System.Console.Write("Unknown channel layout: {0}\n", arg);
                return AVERROR.EINVAL;
            }
            // The layout is stored as a decimal string under the switch name as given. The channel
            // count is then applied through "ac" with the same specifier, so "channel_layout:a
            // stereo" also parses "ac:a 2".
            AVUtil.av_dict_set(ref optctx.g.codec_opts, opt, layout.ToString(System.Globalization.CultureInfo.InvariantCulture), 0);
            int p = opt.IndexOf(':');
            return CMDUtils.parse_option(optctx, "ac" + (p < 0 ? "" : opt.Substring(p)), AVUtil.av_get_channel_layout_nb_channels(layout).ToString(System.Globalization.CultureInfo.InvariantCulture), options, obj);
        }

        /// <summary>
        /// Refuses (-1) to write over an existing file unless -y was given.
        /// </summary>
        static int assert_file_overwrite(string filename, VideoConvert converter)
        {
            // Only the file's existence is checked; file_overwrite is the field that the "y"
            // switch names.
            if (converter.file_overwrite == 0 && System.IO.File.Exists(filename))
            {
                System.Console.Write("File '{0}' already exists. Exiting.\n", filename);
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Checks that 0 &lt;= index &lt; nb_elems for a metadata map target, and prints desc in
        /// the error message.
        /// </summary>
        static int METADATA_CHECK_INDEX(int index, uint nb_elems, string desc)
        {
            if (index < 0 || index >= nb_elems)
            {
                System.Console.Write("Invalid {0} index {1} while processing metadata maps.\n", desc, index);
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Adds a stream of the given type to the output context oc, fed by the input stream
        /// source_index (-1 for none).
        /// </summary>
        static int new_output_stream(OptionsContext o, ref AVFormatContext oc, AVMediaType type, int source_index, out OutputStream ost, VideoConvert converter)
        {
            // ost stays null whenever -1 is returned.
            ost = null;
            IntPtr st = AVFormatDll.avformat_new_stream(ref oc, IntPtr.Zero);
            if (st == IntPtr.Zero)
            {
                System.Console.Write("Could not alloc stream.\n");
                return -1;
            }
            // The index is nb_streams - 1, the slot of the stream just appended, which relies on
            // oc carrying the count updated by avformat_new_stream.
            ost = new OutputStream { st = st, index = (int)oc.nb_streams - 1, source_index = source_index };
            return 0;
        }
    }
}
