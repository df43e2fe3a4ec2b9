namespace SyvaVo.Media.FFMpeg
{
    /// <summary>
    /// Which packets a stream discards. Held by value in AVStream, so it keeps the size of an int.
    /// </summary>
    public enum AVDiscard
    {
    }
}
