/*
 * Something a behaviour does when its conditions hold, read from an action element of the
 * entity's XML. Act runs it for the frame, Reset readies it to run again.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours
{
    public abstract class Action
    {
        public virtual void Initialize(IGameContext context)
        {
        }

        public virtual void Load(XElement xmlElement, bool readRealtimeData)
        {
        }

        public virtual void Act(GameTime gameTime)
        {
        }

        public virtual void Reset()
        {
        }
    }
}
