using System;
using System.Collections.Generic;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// One entry of the option table: its name, flags (HAS_ARG, OPT_BOOL, OPT_OFFSET, ... as in
    /// CMDUtils) and where its value goes (u). default(OptionDef), with no name, ends the table.
    /// </summary>
    public struct OptionDef
    {
        public string name;

        public int flags;

        public U u;

        public string help;

        public string argname;
    }

    /// <summary>
    /// A kind of option group, such as an input file's options, started by the separator sep.
    /// </summary>
    public class OptionGroupDef
    {
        public string name;

        public string sep;

        public int flags;
    }

    /// <summary>
    /// The options of one group (one input or output file, or the global ones) and the
    /// dictionaries that hold its codec, format and resampling options.
    /// </summary>
    public class OptionGroup
    {
        public OptionGroupDef group_def;

        public string arg;

        public List<Option> opts;

        public int nb_opts;

        public IntPtr codec_opts;

        public IntPtr format_opts;

        public IntPtr resample_opts;

        public IntPtr sws_opts;

        public IntPtr swr_opts;
    }

    /// <summary>
    /// The groups of one kind, in the order of the command line.
    /// </summary>
    public class OptionGroupList
    {
        public OptionGroupDef group_def;

        public List<OptionGroup> groups;

        public int nb_groups;
    }

    /// <summary>
    /// A stream map (-map): a file and stream specifier such as "0:v:0", or the label of a filter
    /// graph output such as "[v]". disabled is set by a later negative map ("-0:a").
    /// </summary>
    public class StreamMap
    {
        public int disabled;

        public int file_index;

        public string specifier;

        public string linklabel;
    }

    /// <summary>
    /// The per-file options that CMDUtils.parse_option writes: the fields that the option table
    /// names with OPT_OFFSET, and the lists of SpecifierOpt values of its OPT_SPEC entries.
    /// </summary>
    public class OptionsContext
    {
        public OptionGroup g;

        public long start_time;

        public long recording_time;

        public long stop_time;

        public ulong limit_filesize;

        public float mux_max_delay;

        public int accurate_seek;

        public int chapters_input_file;

        public string format;

        public int audio_disable;

        public int video_disable;

        public int subtitle_disable;

        public int shortest;

        public List<StreamMap> stream_maps;

        public List<SpecifierOpt> codec_names;

        public List<SpecifierOpt> audio_channels;

        public List<SpecifierOpt> audio_sample_rate;

        public List<SpecifierOpt> frame_rates;

        public List<SpecifierOpt> frame_sizes;

        public List<SpecifierOpt> frame_pix_fmts;

        public List<SpecifierOpt> frame_aspect_ratios;

        public List<SpecifierOpt> max_frames;

        public List<SpecifierOpt> qscale;

        public List<SpecifierOpt> filters;

        public List<SpecifierOpt> codec_tags;
    }
}
