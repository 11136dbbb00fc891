/*
 * What entities, components and behaviours are given when they are initialized: the screen they
 * live on, its manager and content, the screen's entities by name and the game's variables by name.
 */
using Microsoft.Xna.Framework.Content;
using iQualevia.Behaviours;
using iQualevia.Entities;
using iQualevia.Managers;
using iQualevia.States;

namespace iQualevia
{
    public interface IGameContext
    {
        ScreenManager ScreenManager { get; }
        GameScreen Screen { get; }
        ContentManager Content { get; }
        Entity GetEntity(string name);
        GameVariable GetGameVariable(string name);
    }
}
