/*
 * Declares managed counterparts of native FFmpeg data structures, enums and callback signatures,
 * and imports a set of libswresample functions through P/Invoke. MarshalAs and StructLayout
 * attributes make marshaling produce the inline fixed arrays and overlapping fields that the
 * native layouts expect. Delegates tagged Cdecl can be handed to native code as function pointers.
 * Resampling follows the library's call order: create or configure a context with swr_alloc or
 * swr_alloc_set_opts, call swr_init, convert with swr_convert, then release it with swr_close or
 * swr_free. The remaining enums and structs only hold values that other code reads and writes;
 * they contain no logic.
 */
namespace SyvaVo.Media.FFMpeg{
using System;
using System.Media;
using System.Security;
using System.Runtime;
using System.Runtime.InteropServices;
using Apowersoft.Infrastructure;
using Apowersoft.Utils.ID3;

    /// <summary>
    /// func_arg has no calling-convention attribute, so this delegate is not declared for native
    /// Cdecl marshaling as the callbacks further down are.
    /// </summary>
    public struct U{
    
      public object dst_ptr;
    
      public FuncArgCallback func_arg;
    
      public string off;

      public delegate int FuncArgCallback(OptionsContext optctx, string opt, string arg, BaseClass obj);

    }
public delegate int ParseArgCallback(OptionsContext optctx, string filename);

    /// <summary>
    /// FKF_NB equals the number of members before it: FKF_N through FKF_T take the values 0 to 4,
    /// so 5 can size an array indexed by these constants.
    /// </summary>
    public enum forced_keyframes_const : int {
    
      FKF_N = 0,
    
      FKF_N_FORCED = 1,
    
      FKF_PREV_FORCED_N = 2,
    
      FKF_PREV_FORCED_T = 3,
    
      FKF_T = 4,
    
      FKF_NB = 5,

    }

    /// <summary>
    /// Each ByValArray field is laid out inline in native memory as SizeConst consecutive elements,
    /// not as a pointer. base1, data and linesize therefore each occupy 8 slots inside the struct
    /// itself.
    /// </summary>
    public struct InternalBuffer {
    
      [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
      public IntPtr[] base1;
    
      [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
      public IntPtr[] data;
    
      [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
      public int[] linesize;
    
      public int width;
    
      public int height;
    
      public AVPixelFormat pix_fmt;
    
      public IntPtr extended_data;
    
      public int audio_data_size;
    
      public int nb_channels;

    }

    /// <summary>
    /// free is marshaled as a Cdecl function pointer, so its delegate instance must stay referenced
    /// from managed code for as long as native code may call it. Otherwise the garbage collector
    /// can collect the delegate and leave the pointer dangling.
    /// </summary>
    public struct BufferPoolEntry {
    
      public IntPtr data;
    
      public IntPtr opaque;
    
      public FreeCallback free;
    
      public IntPtr pool;
    
      /// <summary>
      /// volatile stops the compiler and JIT from caching or reordering reads and writes of next.
      /// It does not make a read-then-write sequence on next atomic.
      /// </summary>
      public volatile IntPtr next;

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      public delegate void FreeCallback(IntPtr opaque, IntPtr data);

    }

    /// <summary>
    /// Every value is held as a string, so parsing and range checks fall to whoever reads the
    /// fields. iCurParamCount is the only numeric member, and nothing in the struct ties it to how
    /// many strings are set.
    /// </summary>
    [Serializable]
    public struct FontParam {
    
      public string pPlayResX;
    
      public string pPlayResY;
    
      public string pFontname;
    
      public string pFontSize;
    
      public string pPrimaryColour;
    
      public string pSecondaryColour;
    
      public string pOutlineColour;
    
      public string pBackColour;
    
      public string pBold;
    
      public string pItalic;
    
      public string pUnderline;
    
      public string pStrikeOut;
    
      public string pSpacing;
    
      public string pAngle;
    
      public string pBorderStyle;
    
      public string pAlignment;
    
      public string pMarginL;
    
      public string pMarginR;
    
      public string pMarginV;
    
      public string pEncoding;
    
      public string pScaleX;
    
      public string pScaleY;
    
      public string pOutLine;
    
      public string pShadow;
    
      public int iCurParamCount;

    }

    public struct SwsFilter {
    
      public IntPtr lumH;
    
      public IntPtr lumV;
    
      public IntPtr chrH;
    
      public IntPtr chrV;

    }

    /// <summary>
    /// coeff points to length consecutive double coefficients; the struct copies only the pointer
    /// value, not the coefficients.
    /// </summary>
    public struct SwsVector {
    
      public IntPtr coeff;
    
      public int length;

    }

    /// <summary>
    /// The Cdecl tag lets a delegate of this type wrap a native function pointer or be turned into
    /// one. srcSliceY and srcSliceH select the band of rows being processed.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int SwsFunc(IntPtr context, IntPtr src, IntPtr srcStride, int srcSliceY, int srcSliceH, IntPtr dst, IntPtr dstStride);

    public static class SWResample {
    
      /// <summary>
      /// Every import below binds to this DLL name. The library must be found on the DLL search
      /// path at the first call, or that call throws DllNotFoundException.
      /// </summary>
      private const string nativeLibName = "swresample-1.dll";

      /// <summary>
      /// s is passed by ref because the library frees the context and writes zero back into the
      /// caller's variable.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern void swr_free(ref IntPtr s);

      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern void swr_close(IntPtr s);

      /// <summary>
      /// Returns a bare context. Its options must be set and swr_init called before swr_convert can
      /// run.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern IntPtr swr_alloc();

      /// <summary>
      /// Returns 0 on success or a negative error code. It must run after any option change and
      /// before conversion.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern int swr_init(IntPtr s);

      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern int swr_is_initialized(IntPtr s);

      /// <summary>
      /// When s is IntPtr.Zero the library allocates a new context; otherwise it reconfigures s.
      /// Either way swr_init is still needed afterwards. Channel layouts are 64-bit masks, hence
      /// long.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern IntPtr swr_alloc_set_opts(IntPtr s, long out_ch_layout, AVSampleFormat out_sample_fmt, int out_sample_rate, long in_ch_layout, AVSampleFormat in_sample_fmt, int in_sample_rate, int log_offset, IntPtr log_ctx);

      /// <summary>
      /// Returns the number of samples written per channel, or a negative error code. Because out1
      /// is passed by ref, native code receives the address of one pointer slot; in1 here is a
      /// single pointer value.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern int swr_convert(IntPtr s, ref IntPtr out1, int out_count, IntPtr in1, int in_count);

      /// <summary>
      /// This overload calls the same entry point with the input given as an array of plane
      /// pointers. The marshaler passes that array as a pointer to its first element.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern int swr_convert(IntPtr s, ref IntPtr out1, uint out_count, IntPtr[] in1, int in_count);

      /// <summary>
      /// Spreads sample_delta added or dropped samples over compensation_distance samples, and
      /// returns a negative code on failure.
      /// </summary>
      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern int swr_set_compensation(IntPtr s, int sample_delta, int compensation_distance);

      [DllImport(nativeLibName, CallingConvention=CallingConvention.Cdecl)]
      public static extern IntPtr swr_get_class();

    }

    /// <summary>
    /// The values are distinct powers of two even though the enum lacks [Flags]. Filled | Updated,
    /// for example, gives 6, so combined values must be tested with &amp; rather than compared with
    /// ==.
    /// </summary>
    public enum Status : int {
    
      None = 0,
    
      Accepted = 1,
    
      Filled = 2,
    
      Updated = 4,
    
      Finalized = 8,

    }

    public enum Systemstate : int {
    
      SYSTEM_PREPARE = 0,
    
      SYSTEM_PROCESS = 1,
    
      SYSTEM_PAUSE = 2,

    }

    /// <summary>
    /// [Flags] with one bit per value, so one request can combine kinds: Normal | CaptureImage is
    /// 3, and ToString prints both names.
    /// </summary>
    [Serializable]
    [Flags]
    public enum ConvertType : int {
    
      Normal = 1,
    
      CaptureImage = 2,
    
      ExtracSubtitle = 4,
    
      ContactFiles = 16,
    
      ContactVideoandAudio = 32,
    
      Convert3D = 64,
    
      VideotoGIF = 128,

    }

    /// <summary>
    /// These event delegates take the payload first and EventArgs second, with no sender argument.
    /// </summary>
    public delegate void VideoConvertErrorEventHandler(ErrorData data, EventArgs e);

    public delegate void VideoProgressEventHandler(Progress_EventData data, EventArgs e);

    public delegate void VideoYUVDataEventHandler(YUVData data, EventArgs e);

    /// <summary>
    /// This enum is not [Flags], yet VideoAndAudio (3) equals Video (2) | Audio (1), so (type &amp;
    /// Video) != 0 holds for both Video and VideoAndAudio. none is -1, which has every bit set, so
    /// such a test must exclude it first.
    /// </summary>
    public enum ConcatType : int {
    
      none = -1,
    
      VideoAndAudio = 3,
    
      Video = 2,
    
      Audio = 1,

    }

    public enum MVBackgroudType : int {
    
      BlurImage = 0,
    
      PureColor = 1,
    
      BackgroudImage = 2,

    }

    public enum MVBackImageLayout : int {
    
      Streching = 0,
    
      Fill = 1,
    
      Title = 2,

    }

    /// <summary>
    /// Values run without gaps from 0 to 31.
    /// </summary>
    public enum ImageEffect : int {
    
      None = 0,
    
      TransAccord = 1,
    
      TransBubbles = 2,
    
      TransCentral = 3,
    
      TransCentralTurn = 4,
    
      TransCrumple = 5,
    
      TransDisco = 6,
    
      TransDoor = 7,
    
      TransDoorClose = 8,
    
      TransFlipPage = 9,
    
      TransFlipPageDown = 10,
    
      TransFunnel = 11,
    
      TransFunnelUp = 12,
    
      TransMarbles = 13,
    
      TransPeel = 14,
    
      TransPeelDown = 15,
    
      TransPush = 16,
    
      TransRipple = 17,
    
      TransRippleNW = 18,
    
      TransScratch = 19,
    
      TransScratchMerge = 20,
    
      TransShuffle = 21,
    
      TransSlantRollIn = 22,
    
      TransSlideIn = 23,
    
      TransSlideInSW = 24,
    
      TransSwing = 25,
    
      TransVenetianBlinds = 26,
    
      TransVenetianBlindsHOR = 27,
    
      TransVenetianBlindsCheq = 28,
    
      TransVenetianBlindsDiam = 29,
    
      TransWeave = 30,
    
      TransWeaveHOR = 31,

    }

    /// <summary>
    /// This enum is numbered separately from ImageEffect: TransDoor is 14 here but 7 there, so
    /// casting the integer from one enum to the other selects a different effect. Values run
    /// without gaps from 0 to 66.
    /// </summary>
    public enum ImageEffect1 : int {
    
      None = 0,
    
      TransAccordSingleCloseHor = 1,
    
      TransAccordSingleCloseVert = 2,
    
      TransAccordTwinsCloseHor = 3,
    
      TransAccordTwinsCloseVert = 4,
    
      TransBubblesDynamic = 5,
    
      TransCentralEmerge = 6,
    
      TransCentralTurnClockwise = 7,
    
      TransCentralDisappear = 8,
    
      TransCentralTurnClockwiseDisappear = 9,
    
      TransCrumple = 10,
    
      TransCrumpleClose = 11,
    
      TransDiscoEmerge = 12,
    
      TransDiscoClockwiseEmerge = 13,
    
      TransDoor = 14,
    
      TransDoorClose = 15,
    
      TransFlipPageRight = 16,
    
      TransFlipPageDown = 17,
    
      TransVFlipNoTurn = 18,
    
      TransHFlipNoTurn = 19,
    
      TransFunnelRight = 20,
    
      TransFunnelLeft = 21,
    
      TransFunnelUp = 22,
    
      TransFunnelDown = 23,
    
      TransMarbles = 24,
    
      TransPaintFence = 25,
    
      TransPaintBricks = 26,
    
      TransPaintStrokes = 27,
    
      TransPeelRight = 28,
    
      TransPeelLeft = 29,
    
      TransPushUp = 30,
    
      TransPushDown = 31,
    
      TransRippleCenter = 32,
    
      TransRippleNW = 33,
    
      TransRippleSE = 34,
    
      TransScratchRain = 35,
    
      TransScratchHline = 36,
    
      TransScratchVline = 37,
    
      TransSlantRollInSE = 38,
    
      TransSlantRollOutNE = 39,
    
      TransSlideInEast = 40,
    
      TransSlideInWest = 41,
    
      TransSlideInNE = 42,
    
      TransSlideInSE = 43,
    
      TransSlideInNW = 44,
    
      TransSlideInSW = 45,
    
      TransSlideInCenter = 46,
    
      TransSpriteUp = 47,
    
      TransSpriteDown = 48,
    
      TransSpriteLeft = 49,
    
      TransSpriteRight = 50,
    
      TransSwingInOneDoorFirstCorner = 51,
    
      TransSwingInTwoDoorsFirstCorner = 52,
    
      TransSwingInTwoDoorsSecondCorner = 53,
    
      TransSwingInTwoDoorsThirdCorner = 54,
    
      TransSwingInTwoDoorsFourthCorner = 55,
    
      TransSwingInFourDoorsFirstCorner = 56,
    
      TransSwingInFourDoorsSecondCorner = 57,
    
      TransSwingInfourDoorsThirdCorner = 58,
    
      TransSwingInFourDoorsFourthCorner = 59,
    
      TransVenetianBlinds = 60,
    
      TransVenetianBlindsHOR = 61,
    
      TransVenetianBlindsCheq = 62,
    
      TransVenetianBlindsDiam = 63,
    
      TransWeave = 64,
    
      TransWeaveHOR = 65,
    
      TransWeaveJigsawPuzzle = 66,

    }

    public enum Taskstate : int {
    
      TASK_PREPARE = 0,
    
      TASK_PROCESS = 1,
    
      TASK_PAUSE = 2,
    
      TASK_STOP = 3,
    
      TASK_FINISH = 4,
    
      TASK_ERROR = 5,
    
      TASK_INIT_FINISH = 6,
    
      TASK_CACHING = 7,

    }

    public enum LenPanZoom : int {
    
      None = 0,
    
      PanUp = 1,
    
      PanDown = 2,
    
      PanLeft = 3,
    
      PanRight = 4,
    
      PanLeftUp = 5,
    
      PanLeftDown = 6,
    
      PanRightUp = 7,
    
      PanRightDown = 8,
    
      ZoomIn = 9,
    
      ZoomOut = 10,

    }

    /// <summary>
    /// The command and state enums share names but not values: CMD_STOP is 2, while in Taskstate 2
    /// is TASK_PAUSE and TASK_STOP is 3. Casting between the two enums therefore changes the
    /// meaning.
    /// </summary>
    public enum TaskCmd : int {
    
      CMD_PROCESS = 0,
    
      CMD_PAUSE = 1,
    
      CMD_STOP = 2,

    }

    public enum Type3D : int {
    
      d2 = 0,
    
      arcc = 1,
    
      sbsl = 2,
    
      sbs2l = 3,
    
      abl = 4,
    
      ab2l = 5,
    
      sbsr = 6,
    
      sbs2r = 7,
    
      abr = 8,
    
      ab2r = 9,
    
      arccr = 10,

    }

    public enum InfoOptions : int {
    
      ShowInInform = 0,
    
      Support = 1,
    
      ShowInSupported = 2,
    
      TypeOfValue = 3,

    }

    public enum DrawTextMoveType : int {
    
      none = 0,
    
      left = 1,
    
      right = 2,
    
      up = 3,
    
      down = 4,

    }
    
    public delegate void ExitCallback(int ret);


    /// <summary>
    /// The nested U below is a different type from the namespace-level struct U; inside
    /// SpecifierOpt the name resolves to the nested one.
    /// </summary>
    public struct SpecifierOpt {
    
      public string specifier;
    
      public U u;

      /// <summary>
      /// This is a sequential struct, not an overlapping union: each field has its own storage, so
      /// setting one leaves the others unchanged.
      /// </summary>
      public struct U {
      
        public string str;
      
        public int i;
      
        public long i64;
      
        public float f;
      
        public double dbl;

      }

    }

    public struct Option {
    
      public OptionDef opt;
    
      public string key;
    
      public string val;

    }

    /// <summary>
    /// nb_groups is kept beside groups instead of being read from groups.Length, so code that adds
    /// or removes groups has to update both.
    /// </summary>
    public struct OptionParseContext {
    
      public OptionGroup global_opts;
    
      public OptionGroupList[] groups;
    
      public int nb_groups;
    
      public OptionGroup cur_group;

    }

    public enum OptGroup : int {
    
      GROUP_OUTFILE = 0,
    
      GROUP_INFILE = 1,

    }

    public enum RDFTransformType : int {
    
      DFT_R2C = 0,
    
      IDFT_C2R = 1,
    
      IDFT_R2C = 2,
    
      DFT_C2R = 3,

    }

    public enum DCTTransformType : int {
    
      DCT_II = 0,
    
      DCT_III = 1,
    
      DCT_I = 2,
    
      DST_I = 3,

    }

    /// <summary>
    /// Values 1, 2 and 4 are separate bits, but without [Flags] a combination such as NoRecursive |
    /// CloseAll prints as "3" from ToString.
    /// </summary>
    public enum InfoFileOptions : int {
    
      FileOption_Nothing = 0,
    
      FileOption_NoRecursive = 1,
    
      FileOption_CloseAll = 2,
        
      FileOption_Max = 4,

    }

    /// <summary>
    /// Only the first member has an explicit value and the rest count up from it, so FMT_H261 is 1,
    /// FMT_H263 is 2 and FMT_MJPEG is 3.
    /// </summary>
    public enum OutputFormat : int {
    
      FMT_MPEG1 = 0,
    
      FMT_H261,
    
      FMT_H263,
    
      FMT_MJPEG,

    }

    public enum HWAccelID : int {
    
      HWACCEL_NONE = 0,
    
      HWACCEL_AUTO = 1,
    
      HWACCEL_VDPAU = 2,
    
      HWACCEL_DXVA2 = 3,
    
      HWACCEL_VDA = 4,

    }

    public struct HWAccel {
    
      public string name;
    
      public InitCallback init;
    
      public HWAccelID id;
    
      public AVPixelFormat pix_fmt;

      /// <summary>
      /// Without an UnmanagedFunctionPointer attribute, this delegate uses the platform default
      /// calling convention (Winapi) if it is marshaled.
      /// </summary>
      public delegate int InitCallback(ref AVCodecContext s);

    }

    public struct RcOverride {
    
      public int start_frame;
    
      public int end_frame;
    
      public int qscale;
    
      /// <summary>
      /// R4 states the 4-byte single-precision layout explicitly, which is the same as the default
      /// for float.
      /// </summary>
      [MarshalAs(UnmanagedType.R4)]
      public float quality_factor;

    }

    /// <summary>
    /// Cdecl lets these I/O delegates go to native code as function pointers; each instance must
    /// stay referenced while native code holds its pointer. buf points to native memory of buf_size
    /// bytes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int Read_PacketCallback(IntPtr opaque, IntPtr buf, int buf_size);

    /// <summary>
    /// The return value is 64-bit, so positions beyond 2 GB are representable. whence picks the
    /// reference point for offset.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate long SeekCallback(IntPtr opaque, long offset, int whence);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int WritePacketCallback(IntPtr opaque, IntPtr buf, int buf_size);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate uint UpdateChecksumCallback(uint checksum, IntPtr buf, uint size);


    /// <summary>
    /// pools and linesize each hold 4 inline slots, while stride_align holds 8.
    /// </summary>
    public struct FramePool {

      [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
      public IntPtr[] pools;

      public int format;

      public int width;

      public int height;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
      public int[] stride_align;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
      public int[] linesize;

      public int planes;
    
      public int channels;
    
      public int samples;

    }

    /// <summary>
    /// Both fields start at offset 0 and share the same 8 bytes. Writing f and reading i yields the
    /// IEEE-754 bit pattern, with no numeric conversion; for example, f = 1.0 gives i =
    /// 0x3FF0000000000000.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct av_intfloat64 {
    
      [FieldOffset(0)]
      public ulong i;
    
      [FieldOffset(0)]
      public double f;

    }


    public struct FFTComplex {
    
      public float re;
    
      public float im;

    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int avfilter_action_func(ref AVFilterContext ctx, IntPtr arg, int jobnr, int nb_jobs);

    /// <summary>
    /// func is invoked once per job, numbered 0 to nb_jobs - 1. ret, when non-zero, receives one
    /// int result per job.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int avfilter_execute_func(ref AVFilterContext ctx, avfilter_action_func func, IntPtr arg, IntPtr ret, int nb_jobs);


    public struct va_list {
    
      public IntPtr a0;
    
      public int offset;

    }


    /// <summary>
    /// The three values are stored independently. Nothing here keeps stop_time equal to start_time
    /// plus clip_duration, so code that changes one must keep the others consistent.
    /// </summary>
    [Serializable]
    public struct ClipTime {
    
      public long start_time;
    
      public long clip_duration;
    
      public long stop_time;

    }

    /// <summary>
    /// Either bit can be set alone, so each must be tested with &amp;; both set gives 3.
    /// </summary>
    [Flags]
    public enum OSTFinished : int {
    
      ENCODER_FINISHED = 1,
    
      MUXER_FINISHED = 2,

    }
}
