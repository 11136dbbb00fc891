/*
 * Supplies the shared test setup and the tests of the game's start-up, screen loading and XML
 * parsing. QualeviaGameTests creates one game per test, runs a first frame in its constructor and
 * disposes the game afterwards. Its helpers build GameTime values, inject mouse states and render
 * a screen to a readable pixel buffer. TestScreens writes screen XML into the content folder
 * before creating the screen, so a screen name must match a file that a test or the game has
 * written. QualeviaStartTests runs the built program as a separate process instead.
 */
using System.IO;
using System.Xml.Linq;
using iQualevia;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Managers;
using iQualevia.Screens;
using iQualevia.States;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>Screens written by a test, shown the way the program shows its own.</summary>
    static class TestScreens
    {
        /// <summary>
        /// The file is written under Content/Screens with the screen's name before the screen is
        /// constructed, replacing any earlier file of that name; load errors such as
        /// InvalidDataException come out of this call.
        /// </summary>
        public static EntityScreen Show(ScreenManager manager, string name, string xml)
        {
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Content", "Screens", name + ".xml"), xml);
            var screen = new EntityScreen(manager, name);
            manager.AddScreen(screen, null);
            return screen;
        }
    }

    /// <summary>A started QualeviaGame and its screen manager.</summary>
    public abstract class QualeviaGameTests : IDisposable
    {
        /// <summary>
        /// Each test class instance gets its own game, started with no command-line arguments.
        /// </summary>
        protected readonly QualeviaGame game = new QualeviaGame(new string[0]);
        /// <summary>
        /// Read from the game's private _screenManager field through Games.Field on every access.
        /// </summary>
        protected ScreenManager Manager { get { return Games.Field<ScreenManager>(game, "_screenManager"); } }

        /// <summary>
        /// One frame runs before each test, which is why the start test finds a LoadingScreen
        /// already in place.
        /// </summary>
        protected QualeviaGameTests() { Games.Frames(game, 1); }

        public void Dispose() { game.Dispose(); }

        /// <summary>
        /// Total game time stays zero; only the elapsed time carries the given milliseconds.
        /// </summary>
        protected static Microsoft.Xna.Framework.GameTime Elapsed(double milliseconds)
        {
            return new Microsoft.Xna.Framework.GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>One update of the screen with the left button down or up at a window point.</summary>
        protected void Pointer(EntityScreen screen, int x, int y, bool pressed, double milliseconds = 16)
        {
            // The manager's current state becomes the screen's previous one before the new state
            // is set, so each call is one transition between the last pointer state and this one.
            screen._mouseState = Manager.InputState._mouseState;
            Manager.InputState._mouseState = new MouseState(x, y, 0, pressed ? ButtonState.Pressed : ButtonState.Released,
                ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            screen.Update(Elapsed(milliseconds), false, false);
        }

        /// <summary>The screen drawn once over black, read back at window points.</summary>
        protected Func<int, int, Microsoft.Xna.Framework.Color> Drawn(EntityScreen screen)
        {
            var device = game.GraphicsDevice;
            // The 1024 x 768 target is disposed when the method returns, but the pixels are copied
            // out first, so the returned function stays usable.
            using var target = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(device, 1024, 768);
            device.SetRenderTarget(target);
            device.Clear(Microsoft.Xna.Framework.Color.Black);
            screen.Draw(Elapsed(16));
            device.SetRenderTarget(null);
            var pixels = new Microsoft.Xna.Framework.Color[1024 * 768];
            target.GetData(pixels);
            // Row-major lookup; points outside 1024 x 768 fall outside the array.
            return (x, y) => pixels[y * 1024 + x];
        }
    }

    public class QualeviaStartTests
    {
        [Fact]
        public void ProgramStartsTheGameThroughTheApplicationDelegateAndKeepsRunning()
        {
            // The test passes only if the process is still running after 5 s, and the process is
            // then killed so it does not outlive the test.
            using var program = System.Diagnostics.Process.Start(Path.Combine(AppContext.BaseDirectory, "iQualevia"));
            bool exited = program.WaitForExit(5000);
            if (!exited) program.Kill();
            Assert.False(exited);
        }
    }

    public class QualeviaCoreTests : QualeviaGameTests
    {

        /// <summary>Runs frames until only an entity screen of that name is left, or fails after 10 s.</summary>
        private EntityScreen WaitForOnly(string screenName)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 10)
            {
                Games.Frames(game, 1);
                // The run loop that RunOneFrame leaves out does the GL work the loading thread queues.
                typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
                    .GetMethod("Run", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(null, null);
                var screens = Manager.GetScreens();
                // The wait ends only when the single remaining screen is an EntityScreen of that
                // name, so a loading screen still present keeps the loop going.
                if (screens.Count == 1 && screens[0] is EntityScreen screen && screen.ScreenName == screenName)
                    return screen;
            }
            // The message lists the screens still present when time ran out.
            throw new TimeoutException(string.Join(", ", Manager.GetScreens().Select(s => s.GetType().Name)));
        }

        [Fact]
        public void StartShowsTheFirstScreenThroughLoadingWithItsEntitiesFromXml()
        {
            // Right after the constructor's frame, a LoadingScreen is the only screen.
            Assert.IsType<LoadingScreen>(Manager.GetScreens().Single());

            var start = WaitForOnly(QualeviaGame.FirstScreenName);

            // Entities come in the order of the screen file.
            Assert.Equal(new[] { "background", "logo", "star", "ball", "walker", "card", "next" }, start.Entities.Select(e => e.Name));
            var logo = (DrawableEntity)start.GetEntity("logo");
            Assert.Equal(1, logo.DrawOrder);
            Assert.Equal(@"Images\logo", logo.GetComponent<SpriteComponent>().CurrentTextureName);
            var transformation = logo.GetComponent<TransformationComponent>();
            // 320 x 160 at (352, 304) is centred in a 1024 x 768 area.
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(352, 304, 320, 160), transformation.Bounds);
        }

        [Fact]
        public void ComponentsRunInUpdateOrderAndEqualOrdersKeepTheFilesOrder()
        {
            // Loaded straight from an element, without a screen or a game.
            var entity = new Entity();
            entity.Load(XElement.Parse(@"<Entity name='e'>
                <SpriteComponent updateOrder='2' /><CursorComponent updateOrder='1' />
                <TransformationComponent x='0' y='0' updateOrder='1' /></Entity>"), false);

            // Sorted by updateOrder; CursorComponent and TransformationComponent tie at 1 and keep
            // their file order.
            Assert.Equal(new[] { typeof(CursorComponent), typeof(TransformationComponent), typeof(SpriteComponent) },
                entity.Components.Select(c => c.GetType()));
        }

        [Fact]
        public void SecondScreenLoadsThroughLoadingScreenAndReplacesTheFirst()
        {
            var start = WaitForOnly(QualeviaGame.FirstScreenName);

            LoadingScreen.Load(Manager, false, null, new EntityScreen(Manager, "Second"));
            // After one frame, the first screen is transitioning off and the loading screen is on
            // top.
            Games.Frames(game, 1);
            Assert.True(start.IsExiting);
            Assert.Equal(ScreenState.TransitionOff, start.ScreenState);
            Assert.IsType<LoadingScreen>(Manager.GetScreens().Last());

            var second = WaitForOnly("Second");
            // The old screen is gone once the second is the only one.
            Assert.DoesNotContain(start, Manager.GetScreens());
            Assert.Equal(@"Images\second", second.GetEntity("background").GetComponent<SpriteComponent>().CurrentTextureName);
        }

        [Fact]
        public void MissingRequiredAttributeIsReportedWithItsElement()
        {
            // Each message names the element in angle brackets and the missing attribute in
            // quotes.
            var noY = Assert.Throws<InvalidDataException>(() => TestScreens.Show(Manager, "NoY",
                "<Screen><DrawableEntity name='a'><TransformationComponent x='1' /></DrawableEntity></Screen>"));
            Assert.Contains("<TransformationComponent>", noY.Message);
            Assert.Contains("'y'", noY.Message);
            var noName = Assert.Throws<InvalidDataException>(() => TestScreens.Show(Manager, "NoName", "<Screen><Entity /></Screen>"));
            Assert.Contains("<Entity>", noName.Message);
            Assert.Contains("'name'", noName.Message);
        }
    }
}
