/*
 * Turns a song name into an existing file path: a name with an extension is returned only if that
 * file exists, a name without one gets ".mp3" appended, and null means nothing was found.
 */
namespace Microsoft.Xna.Framework
{
    class SongReader
    {
        public static string Normalize(string FileName)
        {
            string ext = Path.GetExtension(FileName);
            if (!string.IsNullOrEmpty(ext))
            {
                if (File.Exists(FileName))
                {
                    return FileName;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // For example, "Music/theme" comes back as "Music/theme.mp3" when that file
                // exists.
                if (File.Exists(FileName + ".mp3"))
                {
                    return FileName + ".mp3";
                }
                else
                {
                    return null;
                }

            }
        }
    }
}
