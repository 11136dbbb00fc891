/*
 * Tests the expression parser that combines behaviour conditions, and the behaviour system of
 * screens loaded from XML. The cases cover comparisons, click-driven variable changes and their
 * effects, movement along a path over time, saving and loading variables across game instances,
 * screen and exit actions, and the reporting of bad expressions. The behaviour tests use Manager,
 * game, Pointer and Elapsed from QualeviaGameTests and build screens with TestScreens.Show. Each
 * screen Update is given an elapsed time, so timing is simulated rather than slept.
 */
using System.IO;
using iQualevia;
using iQualevia.Behaviours;
using iQualevia.Behaviours.Conditions;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Managers;
using iQualevia.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    public class LogicExpressionTests
    {
        private static bool Eval(string expression, params bool[] values)
        {
            // Each index in the expression reads values[index]; the second delegate says which
            // indices exist.
            return new LogicExpression(expression, i => values[i], i => i < values.Length).Evaluate();
        }

        [Fact]
        public void NotBindsTightestThenAndThenOrAndParenthesesOverride()
        {
            // AND binds tighter than OR: with (T,F,F), F & F is F and T | F is T. With
            // parentheses, (T | F) & F is F.
            Assert.True(Eval("0 | 1 & 2", true, false, false));
            Assert.False(Eval("(0 | 1) & 2", true, false, false));
            // With (F,T), !F & T is T and !(F | T) is F. A double NOT gives back T.
            Assert.True(Eval("!0 & 1", false, true));
            Assert.False(Eval("!(0 | 1)", false, true));
            Assert.True(Eval("!!0", true));
        }

        [Fact]
        public void MalformedOrUnknownConditionGivesAnErrorRoot()
        {
            // The bad cases are a trailing operator, an unclosed parenthesis, two operands with no
            // operator, index 2 when only 0 and 1 exist, an empty string, an unknown operator and
            // empty parentheses. Each must be invalid and throw on Evaluate.
            foreach (string bad in new[] { "0 &", "(0", "0 1", "2", "", "0 ^ 1", "()" })
            {
                var expression = new LogicExpression(bad, i => true, i => i < 2);
                Assert.False(expression.IsValid, bad);
                Assert.Throws<InvalidOperationException>(() => expression.Evaluate());
            }
        }
    }

    public class QualeviaBehaviourTests : QualeviaGameTests
    {
        /// <summary>A press and a release at a point, as two updates of the screen.</summary>
        private void Click(EntityScreen screen, int x, int y)
        {
            Pointer(screen, x, y, true);
            Pointer(screen, x, y, false);
        }

        [Fact]
        public void ComparisionMethodsAndRangesKeepTheirBounds()
        {
            // v is 5 and w is 6 in every comparison below.
            Manager.DeclareGameVariable("v", 5);
            Manager.DeclareGameVariable("w", 6);
            var context = new EntityScreen(Manager, "none");
            // Each condition is initialised against a screen before Check reads the variables.
            Func<Condition, bool> check = c => { c.Initialize(context); return c.Check(); };

            // The variable is compared with the target: with v = 5, Less holds only for target 6
            // and Greater only for target 4.
            var expected = new Dictionary<ComparisionMethod, bool[]>
            {   // against 4, 5 and 6
                { ComparisionMethod.Equal, new[] { false, true, false } },
                { ComparisionMethod.NotEqual, new[] { true, false, true } },
                { ComparisionMethod.Less, new[] { false, false, true } },
                { ComparisionMethod.LessOrEqual, new[] { false, true, true } },
                { ComparisionMethod.Greater, new[] { true, false, false } },
                { ComparisionMethod.GreaterOrEqual, new[] { true, true, false } },
            };
            foreach (var method in expected)
                Assert.Equal(method.Value, new[] { 4, 5, 6 }.Select(t => check(new VariableValueCondition("v", t, method.Key))));

            // 5 is less than 6.
            Assert.True(check(new VariablesComparisionCondition("v", "w", ComparisionMethod.Less)));
            // Range bounds are inclusive: 5 lies inside 5..5 and is not outside 5..9, but it is
            // outside 6..9.
            Assert.True(check(new VariableValueRangeCondition("v", RangeComparisionMethod.Inside, 5, 5)));
            Assert.False(check(new VariableValueRangeCondition("v", RangeComparisionMethod.Outside, 5, 9)));
            Assert.True(check(new VariableValueRangeCondition("v", RangeComparisionMethod.Outside, 6, 9)));
        }

        [Fact]
        public void ClickChangesAVariableAndAConditionOnItShowsAnEntityRaisesItAndChangesATexture()
        {
            // Each click adds one to clicks. The second behaviour fires when clicks equals 3 and
            // one is not 0, which is the '0 & !1' expression.
            var screen = TestScreens.Show(Manager, "Clicks", @"<Screen>
              <GameVariable name='clicks' value='1' /><GameVariable name='one' value='1' />
              <DrawableEntity name='button'>
                <TransformationComponent x='100' y='100' /><SpriteComponent texture='Images\button'><Texture name='Images\ball' /></SpriteComponent>
                <InteractionComponent />
                <BehaviourComponent trigger='clickedOrTapped'>
                  <ModifyVariableByAnotherVariableAction variableOne='clicks' variableTwo='one' mode='Add' />
                </BehaviourComponent>
                <BehaviourComponent expression='0 &amp; !1'>
                  <VariableValueCondition variableName='clicks' targetValue='3' comparisionMethod='Equal' />
                  <VariableValueCondition variableName='one' targetValue='0' comparisionMethod='Equal' />
                  <EntityVisibilityAction entityName='star' actionMode='Show' affectChildren='true' />
                  <ChangeDrawOrderAction entityName='star' order='5' />
                  <SetSpriteTextureByVariableAction gameVariable='one' entityName='button'><textureByVariable updateBounds='true' /></SetSpriteTextureByVariableAction>
                </BehaviourComponent>
              </DrawableEntity>
              <DrawableEntity name='star' visible='false'>
                <TransformationComponent x='0' y='0' /><SpriteComponent texture='Images\star' />
                <DrawableEntity name='inner' visible='false'><TransformationComponent x='0' y='0' /></DrawableEntity>
              </DrawableEntity>
            </Screen>");
            var clicks = Manager.GetGameVariable("clicks");
            var star = (DrawableEntity)screen.GetEntity("star");

            // A click at x 99 is left of the button at x 100, so clicks stays 1; a click at 150
            // raises it.
            Click(screen, 99, 150);
            Assert.Equal(1, clicks.Value);
            Click(screen, 150, 150);
            Assert.Equal(2, clicks.Value);
            Assert.False(star.Visible);

            // The third click makes clicks 3. The star and its child are shown, the star's draw
            // order becomes 5, and the button's texture changes; with updateBounds, its width
            // follows the new texture to the expected 48.
            Click(screen, 150, 150);
            Assert.Equal(3, clicks.Value);
            Assert.True(star.Visible);
            Assert.True(((DrawableEntity)screen.GetEntity("inner")).Visible);
            Assert.Equal(5, star.DrawOrder);
            Assert.Equal(@"Images\ball", screen.GetEntity("button").GetComponent<SpriteComponent>().CurrentTextureName);
            Assert.Equal(48, screen.GetEntity("button").GetComponent<TransformationComponent>().Width);
        }

        [Fact]
        public void EntityMovesAlongItsPathOverTheActionsTimeAndStaysAtTheEnd()
        {
            var screen = TestScreens.Show(Manager, "Path", @"<Screen><DrawableEntity name='ball'>
                <TransformationComponent x='10' y='20' />
                <BehaviourComponent continuous='true'>
                  <TranslateAlongPathAction entityName='ball' path='0,0 100,0 100,50' timeAction='1000' tangents='Linear' />
                </BehaviourComponent></DrawableEntity></Screen>");
            var transformation = screen.GetEntity("ball").GetComponent<TransformationComponent>();

            // At half of the 1000 ms, the ball is at the middle point (100,0) from its start
            // (10,20), that is (110,20).
            screen.Update(Elapsed(500), false, false);
            Assert.Equal(new Vector2(110, 20), transformation.Position);
            // Past the full time, it rests at the last point (110,70), and a further update leaves
            // it there.
            screen.Update(Elapsed(750), false, false);
            screen.Update(Elapsed(100), false, false);
            Assert.Equal(new Vector2(110, 70), transformation.Position);
        }

        [Fact]
        public void VariableSavedInOneRunIsLoadedInTheNext()
        {
            // XDG_DATA_HOME points saved data to a unique temp directory, which the finally block
            // removes and unsets.
            string data = Path.Combine(Path.GetTempPath(), "iqualevia-test-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                var first = TestScreens.Show(Manager, "Save", @"<Screen><GameVariable name='kept' value='7' />
                    <Entity name='e'><BehaviourComponent><SaveVariableAction gameVariable='kept' /></BehaviourComponent></Entity></Screen>");
                // One update runs the behaviour that saves kept = 7.
                first.Update(Elapsed(16), false, false);

                // A second game instance needs one frame before its private _screenManager can be
                // read.
                using (var next = new QualeviaGame(new string[0]))
                {
                    Games.Frames(next, 1);
                    var manager = Games.Field<ScreenManager>(next, "_screenManager");
                    var second = TestScreens.Show(manager, "Load", @"<Screen><GameVariable name='kept' value='0' /><GameVariable name='never' value='3' />
                        <Entity name='e'><BehaviourComponent><LoadVariableAction gameVariable='kept' /><LoadVariableAction gameVariable='never' /></BehaviourComponent></Entity></Screen>");
                    // kept starts at its declared 0 and loads 7 on the first update. never was
                    // never saved and keeps its declared 3.
                    Assert.Equal(0, manager.GetGameVariable("kept").Value);
                    second.Update(Elapsed(16), false, false);
                    Assert.Equal(7, manager.GetGameVariable("kept").Value);
                    Assert.Equal(3, manager.GetGameVariable("never").Value);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        [Fact]
        public void ActionsLoadAScreenRemoveOneAndExitTheGame()
        {
            var screen = TestScreens.Show(Manager, "Actions", @"<Screen><GameVariable name='step' value='0' />
                <Entity name='e'>
                  <BehaviourComponent expression='0'><VariableValueCondition variableName='step' targetValue='1' comparisionMethod='Equal' />
                    <LoadScreenAction screenName='Second' loadingIsSlow='false' /></BehaviourComponent>
                  <BehaviourComponent expression='0'><VariableValueCondition variableName='step' targetValue='2' comparisionMethod='Equal' />
                    <RemoveScreenAction screenName='Actions' /></BehaviourComponent>
                  <BehaviourComponent expression='0'><VariableValueCondition variableName='step' targetValue='3' comparisionMethod='Equal' />
                    <ExitGameAction /></BehaviourComponent>
                </Entity></Screen>");
            var step = Manager.GetGameVariable("step");

            // Step 2 runs the action that removes the screen named Actions.
            step.SetValue(2);
            screen.Update(Elapsed(16), false, false);
            Assert.DoesNotContain(screen, Manager.GetScreens());

            // The screen is shown again from the Actions.xml file in the test output's Content
            // folder.
            screen = TestScreens.Show(Manager, "Actions", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Content", "Screens", "Actions.xml")));
            // Step 3 sets the game's exit flag.
            step.SetValue(3);
            screen.Update(Elapsed(16), false, false);
            Assert.True(Games.Field<bool>(game, "_shouldExit"));

            // Step 1 starts loading Second, so a LoadingScreen becomes the last screen and the
            // current screen is removed.
            step.SetValue(1);
            screen.Update(Elapsed(16), false, false);
            Assert.IsType<LoadingScreen>(Manager.GetScreens().Last());
            Assert.DoesNotContain(screen, Manager.GetScreens());
        }

        [Fact]
        public void MalformedExpressionIsReported()
        {
            // A bad expression fails while the screen is being built. The XML's &amp; is read as
            // &, so the message quotes '0 &'.
            var malformed = Assert.Throws<InvalidDataException>(() => TestScreens.Show(Manager, "Malformed", @"<Screen><Entity name='e'>
                <BehaviourComponent expression='0 &amp;'><VariableValueCondition variableName='v' targetValue='1' comparisionMethod='Equal' /></BehaviourComponent>
                </Entity></Screen>"));
            Assert.Contains("'0 &'", malformed.Message);
        }
    }
}
