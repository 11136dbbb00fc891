/*
 * A thing on a screen, read from an <Entity> element: its components are its child elements, named
 * by their class, and run in UpdateOrder (equal orders keep the file's order); entity elements
 * inside it are its children, updated after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using iQualevia.Extensions;

namespace iQualevia.Entities
{
    public class Entity
    {
        /// <summary>
        /// Only name is required; CheckAttributes tests just the entries marked 1.
        /// </summary>
        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"name", 1}, {"updateOrder", 0}, {"enabled", 0}
        };

        /// <summary>
        /// Kept sorted by UpdateOrder through AddComponent.
        /// </summary>
        private readonly List<EntityComponent> _components = new List<EntityComponent>();
        /// <summary>
        /// Children keep document order and, unlike components, are not sorted by UpdateOrder.
        /// </summary>
        private readonly List<Entity> _children = new List<Entity>();

        public string Name { get; set; }
        public int UpdateOrder { get; set; }
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// A read-only wrapper over the list itself, so callers cannot break the sort order, yet
        /// they see later additions.
        /// </summary>
        public IList<EntityComponent> Components
        {
            get { return _components.AsReadOnly(); }
        }

        /// <summary>The entities written inside this one's element.</summary>
        public IList<Entity> Children
        {
            get { return _children.AsReadOnly(); }
        }

        /// <summary>This entity or one of its children, by name.</summary>
        public Entity Find(string name)
        {
            // Depth first, this entity before its children and children in document order. The
            // first match wins, so with duplicate names the earliest one in that order is
            // returned.
            if (Name == name)
                return this;
            foreach (Entity child in _children)
            {
                Entity found = child.Find(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The first component, in update order, that is a T or derives from it.
        /// </summary>
        public T GetComponent<T>() where T : EntityComponent
        {
            foreach (EntityComponent component in _components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        public void AddComponent(EntityComponent component)
        {
            // Load sets this as well, before the component's own Load, so Load can already use
            // Entity.
            component.Entity = this;
            // Goes after every component with an equal or lower UpdateOrder: orders 0, 2, 2 plus a
            // new 2 give 0, 2, 2, 2, with the new one last.
            _components.InsertInOrder(component, ComponentUpdateOrderComparer.Default);
        }

        /// <summary>The entity an <Entity> or <DrawableEntity> element stands for, or null for any other element.</summary>
        internal static Entity Create(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "Entity": return new Entity();
                case "DrawableEntity": return new DrawableEntity();
                default: return null;
            }
        }

        public virtual void Load(XElement xmlElement, bool readRealtimeData)
        {
            // Throws when name is missing, before anything else is read.
            xmlElement.CheckAttributes(attributesAndElements);
            Name = xmlElement.GetString("name");
            UpdateOrder = xmlElement.GetInt("updateOrder");
            Enabled = xmlElement.GetBool("enabled", true);
            foreach (XElement componentElement in xmlElement.Elements())
            {
                // Nested Entity and DrawableEntity elements become children; every other child
                // element must name a component class.
                Entity child = Create(componentElement);
                if (child != null)
                {
                    child.Load(componentElement, readRealtimeData);
                    _children.Add(child);
                    continue;
                }
                // Looked up under iQualevia.Entities.Components in this assembly:
                // <BehaviourComponent> gives iQualevia.Entities.Components.BehaviourComponent.
                string typeName = typeof(EntityComponent).Namespace + ".Components." + componentElement.Name.LocalName;
                Type type = typeof(EntityComponent).Assembly.GetType(typeName);
                if (type == null || !typeof(EntityComponent).IsAssignableFrom(type))
                    throw new InvalidDataException(string.Format("<{0}> in entity '{1}' is no component", componentElement.Name.LocalName, Name));
                EntityComponent component = (EntityComponent)Activator.CreateInstance(type);
                component.Entity = this;
                // updateOrder and drawOrder are read before the component's own Load and default
                // to 0, so the insertion below already sees them.
                component.UpdateOrder = componentElement.GetInt("updateOrder");
                if (component is DrawableEntityComponent drawable)
                    drawable.DrawOrder = componentElement.GetInt("drawOrder");
                // While its own Load runs, the component is not yet in Components.
                component.Load(componentElement, readRealtimeData);
                AddComponent(component);
            }
        }

        public virtual void Initialize(IGameContext context)
        {
            // Components run first, in update order, and then each child's whole subtree.
            foreach (EntityComponent component in _components)
                component.Initialize(context);
            foreach (Entity child in _children)
                child.Initialize(context);
        }

        public virtual void LoadContent()
        {
            foreach (EntityComponent component in _components)
                component.LoadContent();
            foreach (Entity child in _children)
                child.LoadContent();
        }

        public virtual void Update(GameTime gameTime)
        {
            // A disabled entity skips its components and all of its descendants.
            if (!Enabled)
                return;
            foreach (EntityComponent component in _components)
                component.Update(gameTime);
            // Children update after all of this entity's components, in document order.
            foreach (Entity child in _children)
                child.Update(gameTime);
        }
    }
}
