/*
 * Builds .xnb files by hand for tests: content bytes go into W, and Save puts the reader table and
 * the XNB header in front of them. The reader names given to the constructor form that table, and
 * the indexes passed to Object refer to its entries, so the body must be written in the order
 * those readers read it. Load writes the file to a new temp folder and reads it back with a
 * ContentManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Tests
{
    /// <summary>Writes a small uncompressed .xnb file and loads it through a real ContentManager.</summary>
    public class Xnb
    {
        /// <summary>
        /// Reader type names in table order; index 1 is the root object's reader.
        /// </summary>
        readonly List<string> readers = new List<string>();
        readonly MemoryStream body = new MemoryStream();
        public readonly BinaryWriter W;

        public Xnb(params string[] readerNames)
        {
            readers.AddRange(readerNames);
            W = new BinaryWriter(body);
        }

        /// <summary>An .xnb of a TextureAtlas: the readers its region map needs.</summary>
        public static Xnb Atlas()
        {
            // Reader 1 reads the atlas, 2 its string-to-region dictionary, 3 the keys, 4 the
            // regions, and 5 to 7 the regions' fields.
            return new Xnb(Reader("BelveLin.XnaUtility.TextureAtlasReader"),
                Framework("DictionaryReader`2[[System.String, System.Private.CoreLib],[BelveLin.XnaUtility.TextureRegion, Microsoft.Xna.Extensions]]"),
                Framework("StringReader"),
                Framework("ReflectiveReader`1[[BelveLin.XnaUtility.TextureRegion, Microsoft.Xna.Extensions]]"),
                Framework("RectangleReader"), Framework("Vector2Reader"), Framework("BooleanReader"));
        }

        public static string Reader(string type, string assembly = "Microsoft.Xna.Extensions") => type + ", " + assembly;
        public static string Framework(string reader) => "Microsoft.Xna.Framework.Content." + reader + ", MonoGame.Framework";

        /// <summary>Index of a reader as ContentReader.ReadObject expects it (1-based).</summary>
        public void Object(int readerIndex) => W.Write7BitEncodedInt(readerIndex);
        public void Vector2(float x, float y) { W.Write(x); W.Write(y); }

        public T Load<T>()
        {
            // A fresh folder for each call keeps an earlier asset from being loaded; the folder is
            // not deleted.
            string dir = Path.Combine(Path.GetTempPath(), "xnb-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            Save(Path.Combine(dir, "asset.xnb"));
            return new ContentManager(new GameServiceContainer(), dir).Load<T>("asset");
        }

        public void Save(string file)
        {
            var head = new MemoryStream();
            var h = new BinaryWriter(head);
            // Reader table: the count, then each name with version 0, then zero shared resources
            // and the root's reader index 1.
            h.Write7BitEncodedInt(readers.Count);
            foreach (var r in readers) { h.Write(r); h.Write(0); }
            h.Write7BitEncodedInt(0);
            h.Write7BitEncodedInt(1);
            var payload = head.ToArray().Concat(body.ToArray()).ToArray();
            using (var f = new BinaryWriter(File.Create(file)))
            {
                // Magic XNB, platform d, format version 5 and flags 0 for uncompressed; the size
                // that follows counts these 10 header bytes plus the payload.
                f.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
                f.Write(10 + payload.Length);
                f.Write(payload);
            }
        }
    }
}
