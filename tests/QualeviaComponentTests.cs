/*
 * Loads small screens written inline as XML and checks what each entity component does when the
 * screen is updated, drawn or fed pointer input. Each test builds its screen through Show, which
 * wraps the entity markup in a Screen element. It then drives the screen with Update calls of
 * chosen elapsed times, or with Pointer. Results are read from component properties or from pixels
 * returned by Drawn. Elapsed times add up across consecutive calls, so the order and length of
 * those calls are part of what each assertion checks.
 */
using System.IO;
using iQualevia;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Managers;
using iQualevia.Maths;
using iQualevia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Tests
{
    public class QualeviaComponentTests : QualeviaGameTests
    {

        /// <summary>
        /// Each call writes the screen file under the given name, so tests that use different names
        /// do not share a file; the markup passed in goes unchanged between the Screen tags.
        /// </summary>
        private EntityScreen Show(string name, string entities)
        {
            return TestScreens.Show(Manager, name, "<Screen>" + entities + "</Screen>");
        }

        [Fact]
        public void SpriteIsDrawnWhereItsTransformationSays()
        {
            var screen = Show("Drawn", @"<DrawableEntity name='s'><TransformationComponent x='200' y='100' scale='0.5' originX='0' originY='0' />
                <SpriteComponent texture='Images\logo' /></DrawableEntity>");
            screen.Update(Elapsed(16), false, false);
            var at = Drawn(screen);

            // At scale 0.5 the asserted bounds are 160 x 80 from (200, 100), so (201, 101) and
            // (358, 178) lie inside, while (361, 150) and (250, 181) lie just outside on the black
            // cleared background.
            Assert.Equal(new Rectangle(200, 100, 160, 80), screen.GetEntity("s").GetComponent<TransformationComponent>().Bounds);
            Assert.Equal(new Color(0xf0, 0xc0, 0x40), at(201, 101));
            Assert.Equal(new Color(0xf0, 0xc0, 0x40), at(358, 178));
            Assert.Equal(Color.Black, at(361, 150));
            Assert.Equal(Color.Black, at(250, 181));
        }

        [Fact]
        public void SpriteSheetRegionsBecomeTexturesByName()
        {
            // The sheet's texture is a copy of the logo placed beside the atlas as
            // demoTexture.xnb, overwriting any copy left by an earlier run.
            string sheets = Path.Combine(AppContext.BaseDirectory, "Content", "Sheets");
            Directory.CreateDirectory(sheets);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Content", "Images", "logo.xnb"), Path.Combine(sheets, "demoTexture.xnb"), true);
            var x = Xnb.Atlas();
            // The body is the dictionary read through reader 2 with two entries: each key is a
            // string through reader 3 and each value a region through reader 4, whose rectangle,
            // three vectors and flag are written directly with no reader index before them.
            x.Object(2);
            x.W.Write(2);
            // Region b is 32 x 64 and region a is 16 x 8, both at the sheet's top-left corner; b
            // is written first.
            foreach (var region in new[] { ("b", 32, 64), ("a", 16, 8) })
            {
                x.Object(3); x.W.Write(region.Item1);
                x.Object(4);
                x.W.Write(0); x.W.Write(0); x.W.Write(region.Item2); x.W.Write(region.Item3);
                x.Vector2(0, 0); x.Vector2(0, 0); x.Vector2(0, 0);
                x.W.Write(false);
            }
            x.Save(Path.Combine(sheets, "demo.xnb"));

            var screen = Show("Sheet", @"<DrawableEntity name='s'><TransformationComponent x='0' y='0' />
                <SpriteComponent><SpriteSheet name='Sheets\demo' /></SpriteComponent>
                <AnimatingSpriteComponent play='Sheets\demo' repeat='true'><SpriteSheetAnimation name='Sheets\demo' interval='100' /></AnimatingSpriteComponent></DrawableEntity>");
            var entity = screen.GetEntity("s");
            var sprite = entity.GetComponent<SpriteComponent>();

            // The starting texture is a, although b comes first in the file.
            Assert.Equal("a", sprite.CurrentTextureName);
            // With the second argument true, switching to b also resizes the transformation to b's
            // 64-pixel height, which the next assertion checks.
            sprite.SetTexture("b", true, Flipping.None);
            Assert.Equal(new Point(32, 64), new Point(sprite.CurrentTexture.Width, sprite.CurrentTexture.Height));
            var transformation = entity.GetComponent<TransformationComponent>();
            Assert.Equal(64, transformation.Height);
            sprite.SetTexture("a", true, Flipping.None);
            // The animation's second frame is region b, and it sets the bounds to its size.
            screen.Update(Elapsed(100), false, false);
            Assert.Equal(64, transformation.Height);
        }

        [Fact]
        public void AnimationAdvancesByItsIntervalThenRepeatsOrStopsComplete()
        {
            var screen = Show("Frames", @"<GameVariable name='stop' value='0' /><DrawableEntity name='a'><TransformationComponent x='0' y='0' />
                <AnimatingSpriteComponent play='Images\frame' interval='100'><Animation textures='Images\frame' count='3' /></AnimatingSpriteComponent></DrawableEntity>
                <DrawableEntity name='b'><TransformationComponent x='200' y='0' />
                <AnimatingSpriteComponent play='Images\frame' interval='100' repeat='true'><Animation textures='Images\frame' count='3' /></AnimatingSpriteComponent>
                <BehaviourComponent expression='0'><VariableValueCondition variableName='stop' targetValue='1' comparisionMethod='Equal' />
                <StopSpriteAnimationAction entityName='b' stopAfterPlayback='true' /></BehaviourComponent></DrawableEntity>");
            var animation = screen.GetEntity("a").GetComponent<AnimatingSpriteComponent>();
            // Frames 1 to 3 are drawn in their own colours; which one shows, for the entity at x.
            var colours = new[] { new Color(0xe0, 0x40, 0x80), new Color(0x80, 0xe0, 0x40), new Color(0x40, 0x80, 0xe0) };
            // Each call draws the whole screen again and returns the index of the colour found 10
            // pixels into the entity, or -1 when none matches.
            Func<int, int> frame = x => Array.IndexOf(colours, Drawn(screen)(x + 10, 10));

            // Three frames at 100 ms each give 300 ms.
            Assert.Equal(300, animation.CurrentAnimationDuration);
            // At 150 ms the second frame, index 1, is showing.
            screen.Update(Elapsed(150), false, false);
            Assert.Equal(1, frame(0));
            // At 250 ms the last frame is showing but its interval has not run out, so the end is
            // reached before playback counts as complete.
            screen.Update(Elapsed(100), false, false);
            Assert.True(animation.AnimationAtEnd);
            Assert.False(animation.IsPlaybackComplete);
            // At 350 ms playback is complete, the last frame stays drawn, and the playback time
            // stops at the 300 ms duration instead of 350.
            screen.Update(Elapsed(100), false, false);
            Assert.Equal(2, frame(0));
            Assert.True(animation.IsPlaybackComplete);
            Assert.Equal(300, animation.CurrentPlaybackTime);

            var repeating = screen.GetEntity("b").GetComponent<AnimatingSpriteComponent>();
            // Entity b has had the same 350 ms but repeats, so 350 - 300 = 50 ms puts it back on
            // the first frame.
            Assert.Equal(0, frame(200));
            // Once the variable is 1 the behaviour's condition holds; its stop action with
            // stopAfterPlayback turns repeating off, and a further 300 ms then brings b to a
            // complete playback.
            Manager.GetGameVariable("stop").SetValue(1);
            screen.Update(Elapsed(250), false, false);
            Assert.False(repeating.AnimationRepeat);
            screen.Update(Elapsed(300), false, false);
            Assert.True(repeating.IsPlaybackComplete);

            // Played backward with repeat, the animation starts on the last frame, and a full 300
            // ms cycle brings it back there without completing.
            animation.PlayAnimation(@"Images\frame", 100, true, true, AnimationDirection.Backward, Flipping.Horizontal);
            Assert.Equal(2, frame(0));
            screen.Update(Elapsed(300), false, false);
            Assert.Equal(2, frame(0));
            Assert.False(animation.IsPlaybackComplete);

            // After BreakAnimation, a 100 ms update leaves the drawn frame unchanged.
            animation.BreakAnimation();
            screen.Update(Elapsed(100), false, false);
            Assert.Equal(2, frame(0));
            // After a reset, an update and StopAnimation, the backward start frame (index 2) is
            // drawn; AdvanceToEnd then jumps to the first frame, which ends a backward pass, and
            // marks playback complete.
            animation.ResetAnimation();
            screen.Update(Elapsed(100), false, false);
            animation.StopAnimation();
            Assert.Equal(2, frame(0));
            animation.AdvanceToEnd();
            Assert.Equal(0, frame(0));
            Assert.True(animation.IsPlaybackComplete);
        }

        [Fact]
        public void InteractionTakesItsMinimalBoundsAndOnlyPressesThatBeganOnIt()
        {
            var screen = Show("Touch", @"<DrawableEntity name='small'><TransformationComponent x='100' y='100' width='10' height='10' />
                <InteractionComponent minimalWidth='50' minimalHeight='30' /></DrawableEntity>
                <DrawableEntity name='hidden' visible='false'><TransformationComponent x='300' y='300' width='40' height='40' /><InteractionComponent /></DrawableEntity>");
            var small = screen.GetEntity("small").GetComponent<InteractionComponent>();
            var hidden = screen.GetEntity("hidden").GetComponent<InteractionComponent>();

            // Widened to 50 x 30 around its centre: (80, 90) to (129, 119).
            foreach (var (x, y, inside) in new[] { (80, 90, true), (129, 119, true), (79, 90, false), (129, 120, false) })
            {
                Pointer(screen, x, y, false);
                Assert.Equal(inside, small.IsPointed);
            }

            // A press and a release over the entity make one click, reported on the release update
            // and cleared on the next.
            Pointer(screen, 128, 117, false);
            Assert.True(small.IsPointed);
            Pointer(screen, 128, 117, true);
            Assert.True(small.IsHolded);
            Pointer(screen, 128, 117, false);
            Assert.True(small.IsClickedOrTapped);
            Pointer(screen, 128, 117, false);
            Assert.False(small.IsClickedOrTapped);

            // A press that starts outside and moves onto the entity does not hold it, and
            // releasing there is no click.
            Pointer(screen, 10, 10, true);
            Pointer(screen, 128, 117, true);
            Assert.False(small.IsHolded);
            Pointer(screen, 128, 117, false);
            Assert.False(small.IsClickedOrTapped);

            // An entity loaded with visible set to false is neither pointed nor clicked.
            Pointer(screen, 310, 310, true);
            Pointer(screen, 310, 310, false);
            Assert.False(hidden.IsClickedOrTapped);
            Assert.False(hidden.IsPointed);
        }

        [Fact]
        public void DraggedEntityFollowsThePointerAndReturnsToStartOnlyWhenAsked()
        {
            var screen = Show("Drag", @"<DrawableEntity name='back'><TransformationComponent x='100' y='100' width='50' height='50' />
                <InteractionComponent /><DraggableComponent returnToStart='true' /></DrawableEntity>
                <DrawableEntity name='stay'><TransformationComponent x='300' y='100' width='50' height='50' />
                <InteractionComponent /><DraggableComponent /></DrawableEntity>");
            // Each entity is grabbed 10 px right of and 10 px below its top-left corner.
            foreach (var (name, start) in new[] { ("back", 110), ("stay", 310) })
            {
                var transformation = screen.GetEntity(name).GetComponent<TransformationComponent>();
                var draggable = screen.GetEntity(name).GetComponent<DraggableComponent>();
                Pointer(screen, start, 110, true);
                Pointer(screen, start + 40, 150, true);
                Pointer(screen, start + 100, 400, true);
                Assert.True(draggable.IsInDragMode);
                // The grab offset is kept: for back, the pointer at (210, 400) puts the corner at
                // (200, 390).
                Assert.Equal(new Vector2(start - 10 + 100, 390), transformation.Position);
                Pointer(screen, start + 100, 400, false);
                Assert.False(draggable.IsInDragMode);
                // On release, only the returnToStart entity goes back to its loaded position; the
                // other stays where the drag left it.
                Assert.Equal(name == "back" ? new Vector2(start - 10, 100) : new Vector2(start + 90, 390), transformation.Position);
            }
        }

        [Fact]
        public void HighlightRisesAndFallsByItsFormulasAndTimesOut()
        {
            var screen = Show("Glow", @"<DrawableEntity name='p'><TransformationComponent x='0' y='0' width='100' height='100' /><InteractionComponent />
                <HighlightComponent source='Pointed' inTime='200' outTime='400' inFormula='Quadratic' color='255,0,0,255' /></DrawableEntity>
                <DrawableEntity name='c'><TransformationComponent x='500' y='0' width='100' height='100' /><InteractionComponent />
                <HighlightComponent source='ClickedOrTapped' inTime='0' outTime='0' timeout='300' /></DrawableEntity>");
            var pointed = screen.GetEntity("p").GetComponent<HighlightComponent>();
            var clicked = screen.GetEntity("c").GetComponent<HighlightComponent>();

            // Quadratic rise: 100 of 200 ms gives (100 / 200)² = 0.25 of the colour.
            Pointer(screen, 50, 50, false, 100);
            Assert.Equal(HighlightState.In, pointed.State);
            Assert.Equal(new Color(255, 0, 0, 255) * 0.25f, pointed.CurrentHighlightColor);
            // After the full 200 ms in-time, the state is Highlighted.
            Pointer(screen, 50, 50, false, 100);
            Assert.Equal(HighlightState.Highlighted, pointed.State);
            // A zero-length update with the pointer away switches the state to Out before any time
            // passes.
            Pointer(screen, 900, 50, false, 0);
            Assert.Equal(HighlightState.Out, pointed.State);
            Pointer(screen, 900, 50, false, 100);
            // 100 of the 400 ms out-time leaves 1 - 100 / 400 = 0.75 of the colour.
            Assert.Equal(new Color(255, 0, 0, 255) * 0.75f, pointed.CurrentHighlightColor);
            // The remaining 300 ms completes the fall to None.
            Pointer(screen, 900, 50, false, 300);
            Assert.Equal(HighlightState.None, pointed.State);

            // With zero in and out times a click highlights at once, and the 300 ms timeout keeps
            // it through 200 ms but drops it once 350 ms have passed.
            Pointer(screen, 550, 50, true);
            Pointer(screen, 550, 50, false);
            Pointer(screen, 900, 50, false, 0);
            Assert.Equal(HighlightState.Highlighted, clicked.State);
            Pointer(screen, 900, 50, false, 200);
            Assert.Equal(HighlightState.Highlighted, clicked.State);
            Pointer(screen, 900, 50, false, 150);
            Assert.NotEqual(HighlightState.Highlighted, clicked.State);
        }

        [Fact]
        public void SoundAndSongStartAndStop()
        {
            var screen = Show("Audio", @"<Entity name='a'><SoundComponent><Sound name='Sounds\click' /></SoundComponent>
                <SongComponent><Song name='Songs\theme' /></SongComponent></Entity>");
            var sound = screen.GetEntity("a").GetComponent<SoundComponent>();
            var song = screen.GetEntity("a").GetComponent<SongComponent>();

            // The click sound is 300 ms long, compared to whole milliseconds.
            sound.PlaySound(@"Sounds\click");
            Assert.True(sound.IsPlaying);
            Assert.Equal(300, sound.CurrentSoundDuration, 0);
            screen.Update(Elapsed(100), false, false);
            // Playback time follows the elapsed time of the updates.
            Assert.Equal(100, sound.CurrentPlaybackTime, 0);
            sound.StopSound();
            Assert.False(sound.IsPlaying);
            sound.PlaySound(@"Sounds\click");
            // 400 ms is past the 300 ms length, so the sound has finished by itself.
            screen.Update(Elapsed(400), false, false);
            Assert.False(sound.IsPlaying);

            // The song is checked through the MediaPlayer state it sets, including repeating from
            // the second argument.
            song.PlaySong(@"Songs\theme", true);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(MediaPlayer.IsRepeating);
            song.StopSong();
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
        }
    }
}
