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
        GameScreen _screen;

        internal override void Initialize(IGameContext context)
        {
            _screen = context.Screen;
            _transformation = Entity.GetComponent<TransformationComponent>();
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            // The entity stands where the pointer is: the first touch, else the mouse.
            TouchCollection touches = _screen.TouchState;
            Vector2 point = touches.Count > 0 ? touches[0].Position : new Vector2(_screen.MouseState.X, _screen.MouseState.Y);
            _transformation.SetPosition(_screen.ToScreenPoint(point));
        }
    }
}
