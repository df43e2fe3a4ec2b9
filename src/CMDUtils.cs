using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// The command-line helpers that the option handlers share: option parsing, the engine's
    /// option dictionaries and the exit callback.
    /// </summary>
    public static class CMDUtils
    {
        // Flags of an OptionDef.
        public const int HAS_ARG = 0x0001;
        public const int OPT_BOOL = 0x0002;
        public const int OPT_STRING = 0x0008;
        public const int OPT_INT = 0x0080;
        public const int OPT_FLOAT = 0x0100;
        public const int OPT_INT64 = 0x0400;
        public const int OPT_OFFSET = 0x4000;
        public const int OPT_SPEC = 0x8000;
        public const int OPT_TIME = 0x10000;
        public const int OPT_DOUBLE = 0x20000;

        private static ExitCallback program_exit;

        /// <summary>
        /// Sets the callback that exit_program runs; null removes it.
        /// </summary>
        public static void register_exit(ExitCallback cb)
        {
            program_exit = cb;
        }

        /// <summary>
        /// Runs the registered callback with ret. A library must not end its caller's process, so
        /// unlike the command-line tool's, this one returns.
        /// </summary>
        public static void exit_program(int ret)
        {
            if (program_exit != null)
            {
                program_exit(ret);
            }
        }

        /// <summary>
        /// Gives the engine a fresh scaler context for its sws options.
        /// </summary>
        public static void init_opts(BaseClass obj)
        {
            obj.sws_opts = SwsCale.sws_getContext(16, 16, 0, 16, 16, 0, SwsCale.SWS_BICUBIC, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Frees the engine's scaler context and option dictionaries.
        /// </summary>
        public static void uninit_opts(BaseClass obj)
        {
            SwsCale.sws_freeContext(obj.sws_opts);
            obj.sws_opts = IntPtr.Zero;
            AVUtil.av_dict_free(ref obj.swr_opts);
            AVUtil.av_dict_free(ref obj.format_opts);
            AVUtil.av_dict_free(ref obj.codec_opts);
            AVUtil.av_dict_free(ref obj.resample_opts);
        }

        /// <summary>
        /// The options of opts that apply to the stream st of s: an option with a stream
        /// specifier, such as "b:v", applies only to the streams that it matches, under its name
        /// without the specifier.
        /// </summary>
        public static IntPtr filter_codec_opts(IntPtr opts, AVCodecID codec_id, ref AVFormatContext s, IntPtr st, IntPtr codec)
        {
            IntPtr ret = IntPtr.Zero;
            IntPtr t = IntPtr.Zero;
            while ((t = AVUtil.av_dict_get(opts, "", t, AVUtil.AV_DICT_IGNORE_SUFFIX)) != IntPtr.Zero)
            {
                var kv = Marshal.PtrToStructure<AVDictionaryEntry>(t);
                int p = kv.key.IndexOf(':');
                if (p >= 0 && AVFormatDll.avformat_match_stream_specifier(ref s, st, kv.key.Substring(p + 1)) <= 0)
                {
                    continue;
                }
                AVUtil.av_dict_set(ref ret, p >= 0 ? kv.key.Substring(0, p) : kv.key, kv.value, 0);
            }
            return ret;
        }

        /// <summary>
        /// Sets the option opt (a name of the table, with an optional ":stream_specifier") to
        /// arg. Returns the number of arguments used (1 for an option that takes one, else 0), or
        /// a negative value for an unknown option, a missing argument or a value that can't be
        /// read.
        /// </summary>
        public static int parse_option(OptionsContext optctx, string opt, string arg, OptionDef[] options, BaseClass obj)
        {
            int p = opt.IndexOf(':');
            string name = p >= 0 ? opt.Substring(0, p) : opt;
            OptionDef po = Array.Find(options, o => o.name == name);
            if (po.name == null)
            {
                Console.Write("Unrecognized option '{0}'.\n", opt);
                return AVERROR.EINVAL;
            }
            if ((po.flags & HAS_ARG) != 0 && arg == null)
            {
                Console.Write("Missing argument for option '{0}'.\n", opt);
                return AVERROR.EINVAL;
            }
            if ((po.flags & OPT_BOOL) != 0)
            {
                arg = "1";
            }
            int ret = write_option(optctx, po, opt, p >= 0 ? opt.Substring(p + 1) : "", arg, obj);
            if (ret < 0)
            {
                Console.Write("Failed to set value '{0}' for option '{1}'.\n", arg, opt);
                return ret;
            }
            return (po.flags & HAS_ARG) != 0 ? 1 : 0;
        }

        private static int write_option(OptionsContext optctx, OptionDef po, string opt, string spec, string arg, BaseClass obj)
        {
            if (po.u.func_arg != null)
            {
                return po.u.func_arg(optctx, opt, arg, obj);
            }
            // OPT_OFFSET and OPT_SPEC values belong to the file being parsed, the others to the
            // engine.
            object dst = (po.flags & (OPT_OFFSET | OPT_SPEC)) != 0 ? optctx : (object)obj;
            FieldInfo field = dst.GetType().GetField(po.u.off);
            var so = new SpecifierOpt { specifier = spec };
            object value;
            var ic = CultureInfo.InvariantCulture;
            try
            {
                if ((po.flags & OPT_STRING) != 0)
                    value = so.u.str = arg;
                else if ((po.flags & (OPT_BOOL | OPT_INT)) != 0)
                    value = so.u.i = int.Parse(arg, ic);
                else if ((po.flags & (OPT_INT64 | OPT_TIME)) != 0)
                    value = so.u.i64 = long.Parse(arg, ic);
                else if ((po.flags & OPT_FLOAT) != 0)
                    value = so.u.f = float.Parse(arg, ic);
                else
                    value = so.u.dbl = double.Parse(arg, ic);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                Console.Write("Expected number for {0} but found: {1}\n", opt, arg);
                return AVERROR.EINVAL;
            }
            if ((po.flags & OPT_SPEC) != 0)
            {
                var list = (List<SpecifierOpt>)field.GetValue(dst) ?? new List<SpecifierOpt>();
                list.Add(so);
                value = list;
            }
            field.SetValue(dst, value);
            return 0;
        }
    }
}
