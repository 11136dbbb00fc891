/*
 * A part of an entity, read from one child element of the entity's XML. The entity sets its
 * UpdateOrder and hands it the game context; Update runs LocalUpdate while it is enabled.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace iQualevia.Entities
{
    public abstract class EntityComponent
    {
        private bool _enabled = true;

        public Entity Entity { get; internal set; }

        public int UpdateOrder { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
        }

        internal virtual void SetEnable(bool enable)
        {
            _enabled = enable;
        }

        internal virtual void Initialize(IGameContext context)
        {
        }

        public virtual void Load(XElement xmlElement, bool readRealtimeData)
        {
        }

        protected internal virtual void LoadContent()
        {
        }

        public void Update(GameTime gameTime)
        {
            if (_enabled)
                LocalUpdate(gameTime);
        }

        protected virtual void LocalUpdate(GameTime gameTime)
        {
        }

        internal virtual void CopyChangesTo(EntityComponent component)
        {
        }
    }
}
