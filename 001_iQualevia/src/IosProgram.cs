/*
 * iOS application delegate, registered with UIKit as AppDelegate. FinishedLaunching starts the
 * game by calling Run on the static QualeviaGame.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.States;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace iQualevia
{
    [Register("AppDelegate")]
    class IosProgram : UIApplicationDelegate
    {
        private static QualeviaGame _game;

        public IosProgram()
        {
        }
        
		public override void FinishedLaunching(UIApplication app)
        {
            // Main assigns _game before UIKit finishes launching.
            _game.Run();
        }

        static void Main(string[] args)
        {
            _game = new QualeviaGame(args);
            UIApplication.Main(args, null, "AppDelegate");
        }
    }
}
