/*
 * Action that keeps the IGameContext passed to Initialize and overrides Act, which receives the
 * frame's GameTime.
 */
using System;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class ExitGameAction : Action
    {
        IGameContext _context;

        public override void Act(GameTime gameTime)
        {
            _context.ScreenManager.Game.Exit();
        }

        public override void Initialize(IGameContext context)
        {
            _context = context;
        }
    }
}
