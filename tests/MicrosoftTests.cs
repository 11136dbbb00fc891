/*
 * Tests content readers by writing XNB-style payloads with the Xnb helper and loading them back as
 * typed objects: a texture atlas, a level with its blocks, a HUD description, a sprite description
 * and SongReader's file-name resolution. Each payload writes its values in the exact order the
 * reader consumes them, so reordering a write breaks the load.
 */
using BelveLin.XnaUtility;
using BlocksGameExtensions;
using Microsoft.Xna.Framework;
using MonsterGameContentData;
using Xunit;

namespace Tests
{
    public class ContentReaderTests
    {
        [Fact]
        public void TextureAtlasReaderReadsNamedRegions()
        {
            var x = Xnb.Atlas();
            x.Object(2);
            // One named region follows.
            x.W.Write(1);
            x.Object(3); x.W.Write("hero");
            x.Object(4);
            // The region's bounds are followed by three vectors; the test expects the second,
            // (16,24), to be the region's OriginCenter. The final true marks the region as
            // rotated.
            x.W.Write(10); x.W.Write(20); x.W.Write(32); x.W.Write(48);
            x.Vector2(0, 0); x.Vector2(16, 24); x.Vector2(32, 48);
            x.W.Write(true);

            TextureAtlas atlas = x.Load<TextureAtlas>();

            Assert.True(atlas.ContainsTexture("hero"));
            Assert.False(atlas.ContainsTexture("villain"));
            // An unknown name gives null rather than throwing.
            Assert.Null(atlas.GetRegion("villain"));
            TextureRegion hero = atlas.GetRegion("hero");
            Assert.Equal(new Rectangle(10, 20, 32, 48), hero.Bounds);
            Assert.Equal(new Vector2(16, 24), hero.OriginCenter);
            Assert.True(hero.Rotated);
        }

        [Fact]
        public void LevelDescriptionReaderReadsNameAndBlocksInOrder()
        {
            // Three readers are registered: one for the level, a list reader for its blocks and
            // one for each block.
            var x = new Xnb(Xnb.Reader("BlocksGameExtensions.gxLevelDescriptionReader"),
                Xnb.Framework("ListReader`1[[BlocksGameExtensions.gxBlockDescription, Microsoft.Xna.Extensions]]"),
                Xnb.Reader("BlocksGameExtensions.gxBlockDescriptionReader"));
            x.W.Write("level one");
            x.Object(2);
            // Two blocks are written, of types 3 and 7. The position is type * 10 on X, so the
            // second block is at (70,5).
            x.W.Write(2);
            foreach (int type in new[] { 3, 7 })
            {
                x.Object(3);
                // The packed colour value is expected to read back as Color.Red.
                x.W.Write(type); x.Vector2(type * 10, 5); x.W.Write(0.5f); x.W.Write(0xFF0000FFu);
            }

            gxLevelDescription level = x.Load<gxLevelDescription>();

            Assert.Equal("level one", level.LevelName);
            Assert.Equal(new[] { 3, 7 }, level.Blocks.Select(b => b.BlockType));
            Assert.Equal(new Vector2(70, 5), level.Blocks[1].Position);
            Assert.Equal(0.5f, level.Blocks[1].Rotation);
            Assert.Equal(Color.Red, level.Blocks[1].Color);
        }

        [Fact]
        public void HudDescriptionReaderReadsPositionsAndNeedleOffsets()
        {
            var x = new Xnb(Xnb.Reader("MonsterGameContentData.gxHudDescriptionReader"));
            // Each needle displacement is its vector minus the first: (130,80) - (100,50) =
            // (30,30), (90,40) gives (-10,-10) and (100,70) gives (0,20).
            x.Vector2(100, 50); x.Vector2(130, 80); x.Vector2(90, 40); x.Vector2(100, 70);

            gxHudDescription hud = x.Load<gxHudDescription>();

            Assert.Equal(new Vector2(30, 30), hud.GetSpeedNeedleDisplacement());
            Assert.Equal(new Vector2(-10, -10), hud.GetGasNeedleDisplacement());
            Assert.Equal(new Vector2(0, 20), hud.GetNitroNeedleDisplacement());
        }

        [Fact]
        public void SpriteDescriptionReaderReadsAssetPositionRotation()
        {
            var x = new Xnb(Xnb.Reader("MonsterGameContentData.gxSpriteDescriptionReader"));
            x.W.Write("monster"); x.Vector2(4, 8); x.W.Write(1.25f);

            gxSpriteDescription sprite = x.Load<gxSpriteDescription>();

            Assert.Equal("monster", sprite.AssetName);
            Assert.Equal(new Vector2(4, 8), sprite.Position);
            Assert.Equal(1.25f, sprite.Rotation);
        }

        [Fact]
        public void SongReaderNormalizeResolvesNames()
        {
            // Empty files in a fresh temp directory are enough, because only the names are
            // resolved.
            string dir = Directory.CreateTempSubdirectory().FullName;
            string intro = Path.Combine(dir, "intro");
            File.WriteAllText(intro + ".mp3", "");
            File.WriteAllText(intro + ".ogg", "");

            // An existing name with its extension comes back unchanged. A bare name resolves to
            // the .mp3 file when both files exist. A missing extension or a missing name gives
            // null.
            Assert.Equal(intro + ".ogg", SongReader.Normalize(intro + ".ogg"));
            Assert.Equal(intro + ".mp3", SongReader.Normalize(intro));
            Assert.Null(SongReader.Normalize(intro + ".wav"));
            Assert.Null(SongReader.Normalize(Path.Combine(dir, "missing")));
        }
    }
}
