/*
 * A thing on a screen, read from an <Entity> element: its components are its child elements, named
 * by their class, and run in UpdateOrder (equal orders keep the file's order).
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
        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"name", 1}, {"updateOrder", 0}, {"enabled", 0}
        };

        private readonly List<EntityComponent> _components = new List<EntityComponent>();

        public string Name { get; set; }
        public int UpdateOrder { get; set; }
        public bool Enabled { get; set; } = true;

        public IList<EntityComponent> Components
        {
            get { return _components.AsReadOnly(); }
        }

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
            component.Entity = this;
            int index = _components.Count;
            while (index > 0 && ComponentUpdateOrderComparer.Default.Compare(_components[index - 1], component) > 0)
                index--;
            _components.Insert(index, component);
        }

        public virtual void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            Name = xmlElement.GetString("name");
            UpdateOrder = xmlElement.GetInt("updateOrder");
            Enabled = xmlElement.GetBool("enabled", true);
            foreach (XElement componentElement in xmlElement.Elements())
            {
                string typeName = typeof(EntityComponent).Namespace + ".Components." + componentElement.Name.LocalName;
                Type type = typeof(EntityComponent).Assembly.GetType(typeName);
                if (type == null || !typeof(EntityComponent).IsAssignableFrom(type))
                    throw new InvalidDataException(string.Format("<{0}> in entity '{1}' is no component", componentElement.Name.LocalName, Name));
                EntityComponent component = (EntityComponent)Activator.CreateInstance(type);
                component.UpdateOrder = componentElement.GetInt("updateOrder");
                if (component is DrawableEntityComponent drawable)
                    drawable.DrawOrder = componentElement.GetInt("drawOrder");
                component.Load(componentElement, readRealtimeData);
                AddComponent(component);
            }
        }

        public virtual void Initialize(IGameContext context)
        {
            foreach (EntityComponent component in _components)
                component.Initialize(context);
        }

        public virtual void LoadContent()
        {
            foreach (EntityComponent component in _components)
                component.LoadContent();
        }

        public virtual void Update(GameTime gameTime)
        {
            if (!Enabled)
                return;
            foreach (EntityComponent component in _components)
                component.Update(gameTime);
        }
    }
}
