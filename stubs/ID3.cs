// Replacement for the ID3 tag helper that CommonClass.AddAudioTagInfo uses, over TagLibSharp: it
// reads a file's tag and writes it onto another file.
using System;

namespace Apowersoft.Utils.ID3
{
    public class ID3Tag
    {
        /// <summary>The tag's fields (title, artist, album, ...), as read from the file.</summary>
        internal TagLib.Tag Fields;

        /// <summary>kbit/s.</summary>
        public int AudioBitrate;

        public int AudioChannels;

        /// <summary>Hz.</summary>
        public int AudioSampleRate;

        /// <summary>Seconds.</summary>
        public double AudioDuration;
    }

    public static class Tag
    {
        /// <summary>
        /// The tag of a file, with its audio properties when readProperties is true; null when the
        /// file has no tag or can't be read.
        /// </summary>
        public static ID3Tag GetTag(string path, bool readProperties)
        {
            try
            {
                using (var file = TagLib.File.Create(path, readProperties ? TagLib.ReadStyle.Average : TagLib.ReadStyle.None))
                {
                    if (file.Tag.IsEmpty)
                    {
                        return null;
                    }
                    var tag = new ID3Tag { Fields = new TagLib.Id3v2.Tag() };
                    file.Tag.CopyTo(tag.Fields, true);
                    if (readProperties && file.Properties != null)
                    {
                        tag.AudioBitrate = file.Properties.AudioBitrate;
                        tag.AudioChannels = file.Properties.AudioChannels;
                        tag.AudioSampleRate = file.Properties.AudioSampleRate;
                        tag.AudioDuration = file.Properties.Duration.TotalSeconds;
                    }
                    return tag;
                }
            }
            catch (Exception e) when (e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the tag onto the file, with its length (ID3v2 TLEN, in milliseconds) where the
        /// file's tag has a place for it. Returns false when the file can't be tagged.
        /// </summary>
        public static bool SaveTag(string path, ID3Tag tag)
        {
            try
            {
                using (var file = TagLib.File.Create(path))
                {
                    var id3 = file.GetTag(TagLib.TagTypes.Id3v2, true) as TagLib.Id3v2.Tag;
                    tag.Fields.CopyTo(file.Tag, true);
                    if (tag.AudioDuration > 0 && id3 != null)
                    {
                        id3.SetTextFrame("TLEN", ((long)Math.Round(tag.AudioDuration * 1000)).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    file.Save();
                    return true;
                }
            }
            catch (Exception e) when (e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException)
            {
                return false;
            }
        }
    }
}
