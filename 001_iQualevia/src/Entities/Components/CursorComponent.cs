/*
 * Entity component with a static constructor and a cached TransformationComponent reference, which
 * joins the component lifecycle through Initialize with the game context and a per-frame
 * LocalUpdate override.
 */
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using iQualevia.Maths;
using iQualevia.States;

namespace iQualevia.Entities.Components
{
    class CursorComponent : EntityComponent
    {
        static CursorComponent()
        {            
           
        }

        TransformationComponent _transformation;

        internal override void Initialize(IGameContext context)
        {
            
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            
        }
    }
}
