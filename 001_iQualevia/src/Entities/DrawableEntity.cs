/*
 * An entity that is drawn, read from a <DrawableEntity> element: while visible, its drawable
 * components draw in DrawOrder, then its drawable children, and the screen draws its entities by
 * their DrawOrder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using iQualevia.Extensions;

namespace iQualevia.Entities
{
    public class DrawableEntity : Entity
    {
        public int DrawOrder { get; set; }
        public bool Visible { get; set; } = true;

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            base.Load(xmlElement, readRealtimeData);
            DrawOrder = xmlElement.GetInt("drawOrder");
            Visible = xmlElement.GetBool("visible", true);
        }

        public virtual void Draw(GameTime gameTime)
        {
            if (!Visible)
                return;
            foreach (DrawableEntityComponent component in Components.OfType<DrawableEntityComponent>().OrderBy(c => c.DrawOrder))
                component.Draw(gameTime);
            foreach (DrawableEntity child in Children.OfType<DrawableEntity>().OrderBy(c => c.DrawOrder))
                child.Draw(gameTime);
        }
    }
}
