/*
 * Defines a delegate type for callbacks that return the GamePlatform for a given Game.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace Microsoft.Xna.Framework
{
    public delegate GamePlatform GetGamePlatform(Game game);
}
