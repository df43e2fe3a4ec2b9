using System;
using System.Linq;

namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Values from 70 upward are pinned explicitly. The earlier members count up from 0 in
    /// declaration order, so inserting a member there would renumber every later one.
    /// </summary>
    public enum AVPacketSideDataType
    {
        /// <summary>
        /// <para>An AV_PKT_DATA_PALETTE side data packet contains exactly AVPALETTE_SIZE</para>
        /// <para>bytes worth of palette. This side data signals that a new palette is</para>
        /// <para>present.</para>
        /// </summary>
        AV_PKT_DATA_PALETTE,

        /// <summary>
        /// <para>The AV_PKT_DATA_NEW_EXTRADATA is used to notify the codec or the format</para>
        /// <para>that the extradata buffer was changed and the receiving side should</para>
        /// <para>act upon it appropriately. The new extradata is embedded in the side</para>
        /// <para>data buffer and should be immediately used for processing the current</para>
        /// <para>frame or packet.</para>
        /// </summary>
        AV_PKT_DATA_NEW_EXTRADATA,

        /// <summary>
        /// <para>An AV_PKT_DATA_PARAM_CHANGE side data packet is laid out as follows:</para>
        /// <para>u32le param_flags</para>
        /// <para>
        /// <para>if (param_flags &amp; AV_SIDE_DATA_PARAM_CHANGE_CHANNEL_COUNT)</para>
        /// <para>s32le channel_count;</para>
        /// </para>
        /// <para>
        /// <para>if (param_flags &amp; AV_SIDE_DATA_PARAM_CHANGE_CHANNEL_LAYOUT)</para>
        /// <para>u64le channel_layout;</para>
        /// </para>
        /// <para>
        /// <para>if (param_flags &amp; AV_SIDE_DATA_PARAM_CHANGE_SAMPLE_RATE)</para>
        /// <para>s32le sample_rate;</para>
        /// </para>
        /// <para>
        /// <para>if (param_flags &amp; AV_SIDE_DATA_PARAM_CHANGE_DIMENSIONS)</para>
        /// <para>{</para>
        /// <para>s32le width;</para>
        /// <para>s32le height;</para>
        /// </para>
        /// </summary>
        AV_PKT_DATA_PARAM_CHANGE,

        /// <summary>
        /// <para>An AV_PKT_DATA_H263_MB_INFO side data packet contains a number of</para>
        /// <para>structures with info about macroblocks relevant to splitting the</para>
        /// <para>packet into smaller packets on macroblock edges (e.g. as for RFC 2190).</para>
        /// <para>That is, it does not necessarily contain info about all macroblocks,</para>
        /// <para>as long as the distance between macroblocks in the info is smaller</para>
        /// <para>than the target payload size.</para>
        /// <para>Each MB info structure is 12 bytes, and is laid out as follows:</para>
        /// <para>u32le bit offset from the start of the packet</para>
        /// <para>u8    current quantizer at the start of the macroblock</para>
        /// <para>u8    GOB number</para>
        /// <para>u16le macroblock address within the GOB</para>
        /// <para>u8    horizontal MV predictor</para>
        /// <para>u8    vertical MV predictor</para>
        /// <para>u8    horizontal MV predictor for block number 3</para>
        /// <para>u8    vertical MV predictor for block number 3</para>
        /// </summary>
        AV_PKT_DATA_H263_MB_INFO,

        /// <summary>
        /// <para>This side data should be associated with an audio stream and contains</para>
        /// <para>ReplayGain information in form of the AVReplayGain struct.</para>
        /// </summary>
        AV_PKT_DATA_REPLAYGAIN,

        /// <summary>
        /// This side data contains a 3x3 transformation matrix describing an affine
        /// transformation that needs to be applied to the decoded video frames for
        /// correct presentation.
        ///
        /// See libavutil/display.h for a detailed description of the data.
        /// </summary>
        AV_PKT_DATA_DISPLAYMATRIX,

        /// <summary>
        /// <para>This side data should be associated with a video stream and contains</para>
        /// <para>Stereoscopic 3D information in form of the AVStereo3D struct.</para>
        /// </summary>
        AV_PKT_DATA_STEREO3D,

        /// <summary>
        /// <para>Recommends skipping the specified number of samples</para>
        /// <para></para>
        /// <para>@code</para>
        /// <para>u32le number of samples to skip from start of this packet</para>
        /// <para>u32le number of samples to skip from end of this packet</para>
        /// <para>u8    reason for start skip</para>
        /// <para>u8    reason for end   skip (0 = padding silence, 1 = convergence)</para>
        /// <para>@endcode</para>
        /// </summary>
        AV_PKT_DATA_SKIP_SAMPLES = 70,

        /// <summary>
        /// <para>An AV_PKT_DATA_JP_DUALMONO side data packet indicates that</para>
        /// <para>the packet may contain "dual mono" audio specific to Japanese DTV</para>
        /// <para>and if it is true, recommends only the selected channel to be used.</para>
        /// </summary>
        AV_PKT_DATA_JP_DUALMONO = 71,

        /// <summary>
        /// <para>A list of zero terminated key/value strings. There is no end marker for</para>
        /// <para>the list, so it is required to rely on the side data size to stop.</para>
        /// </summary>
        AV_PKT_DATA_STRINGS_METADATA = 72,

        /// <summary>
        /// <para>Subtitle event position</para>
        /// <para>@code</para>
        /// <para>u32le x1</para>
        /// <para>u32le y1</para>
        /// <para>u32le x2</para>
        /// <para>u32le y2</para>
        /// <para>@endcode</para>
        /// </summary>
        AV_PKT_DATA_SUBTITLE_POSITION = 73,

        /// <summary>
        /// <para>Data found in BlockAdditional element of matroska container. There is</para>
        /// <para>no end marker for the data, so it is required to rely on the side data</para>
        /// <para>size to recognize the end. 8 byte id (as found in BlockAddId) followed</para>
        /// <para>by data.</para>
        /// </summary>
        AV_PKT_DATA_MATROSKA_BLOCKADDITIONAL = 74,

        /// <summary>
        /// <para>The optional first identifier line of a WebVTT cue.</para>
        /// </summary>
        AV_PKT_DATA_WEBVTT_IDENTIFIER = 75,

        /// <summary>
        /// <para>The optional settings (rendering instructions) that immediately</para>
        /// <para>follow the timestamp specifier of a WebVTT cue.</para>
        /// </summary>
        AV_PKT_DATA_WEBVTT_SETTINGS = 76,

        /// <summary>
        /// <para>A list of zero terminated key/value strings. There is no end marker for</para>
        /// <para>the list, so it is required to rely on the side data size to stop. This</para>
        /// <para>side data includes updated metadata which appeared in the stream.</para>
        /// </summary>
        AV_PKT_DATA_METADATA_UPDATE = 77
    }

    /// <summary>
    /// One side-data entry. size gives the byte length of data, and type says how to interpret
    /// those bytes.
    /// </summary>
    public struct AVPacketSideData
    {
        public IntPtr data;
        public int size;
        public AVPacketSideDataType type;
    }
}
