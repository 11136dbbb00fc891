/*
 * A screen built from data: LoadContent reads Content/Screens/<ScreenName>.xml, whose <Screen>
 * root holds <Entity> and <DrawableEntity> elements. The screen is the game context its entities
 * are initialized with; it updates them in UpdateOrder and draws them in DrawOrder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.Behaviours;
using iQualevia.Entities;
using iQualevia.Extensions;
using iQualevia.Managers;
using iQualevia.States;

namespace iQualevia.Screens
{
    public class EntityScreen : GameScreen, IGameContext
    {
        /// <summary>
        /// Every screen attribute is optional; a missing one reads as 0 or false.
        /// </summary>
        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"transitionOnTime", 0}, {"transitionOffTime", 0}, {"timeout", 0}, {"isOverlay", 0}
        };

        /// <summary>
        /// Each GameVariable element needs a name; its value defaults to 0.
        /// </summary>
        static Dictionary<string, int> variableAttributesAndElements = new Dictionary<string, int>
        {
            {"name", 1}, {"value", 0}
        };

        /// <summary>
        /// Top-level entities only, sorted by UpdateOrder with document order among equal values.
        /// </summary>
        private readonly List<Entity> _entities = new List<Entity>();

        public EntityScreen(ScreenManager manager, string screenName)
            : base(manager)
        {
            ScreenName = screenName;
        }

        public IList<Entity> Entities
        {
            get { return _entities.AsReadOnly(); }
        }

        /// <summary>
        /// Implemented explicitly; through the context, components reach this screen and its
        /// ScreenContent.
        /// </summary>
        GameScreen IGameContext.Screen
        {
            get { return this; }
        }

        ContentManager IGameContext.Content
        {
            get { return ScreenContent; }
        }

        /// <summary>The entity of that name on the screen, children included, or null.</summary>
        public Entity GetEntity(string name)
        {
            // Searches each top-level entity's tree in turn, in update order, and returns the
            // first match.
            foreach (Entity entity in _entities)
            {
                Entity found = entity.Find(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public GameVariable GetGameVariable(string name)
        {
            return ScreenManager.GetGameVariable(name);
        }

        public override void LoadContent()
        {
            XElement root;
            // With a content root of Content and a ScreenName of Menu, the path joins Content,
            // Screens and Menu.xml.
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(ScreenContent.RootDirectory, "Screens", ScreenName + ".xml")))
                root = XDocument.Load(stream).Root;
            root.CheckAttributes(attributesAndElements);
            // Times are written in milliseconds and are 0 when absent.
            TransitionOnTime = System.TimeSpan.FromMilliseconds(root.GetInt("transitionOnTime"));
            TransitionOffTime = System.TimeSpan.FromMilliseconds(root.GetInt("transitionOffTime"));
            ScreenTimeout = root.GetInt("timeout");
            IsOverlay = root.GetBool("isOverlay");
            // Variables are declared before any entity is loaded or initialized; across screens,
            // the first declaration's value stands.
            foreach (XElement element in root.Elements("GameVariable"))
            {
                element.CheckAttributes(variableAttributesAndElements);
                ScreenManager.DeclareGameVariable(element.GetString("name"), element.GetInt("value"));
            }
            // Every other child of the root must be an Entity or DrawableEntity element.
            foreach (XElement element in root.Elements().Where(e => e.Name.LocalName != "GameVariable"))
            {
                Entity entity = Entity.Create(element);
                if (entity == null)
                    throw new InvalidDataException(string.Format("<{0}> on screen '{1}' is no entity", element.Name.LocalName, ScreenName));
                entity.Load(element, false);
                // Sorted on insertion; equal UpdateOrder values keep document order.
                _entities.InsertInOrder(entity, EntityUpdateOrderComparer.Default);
            }
            // Every entity is loaded before any is initialized, and all are initialized before
            // content loads, so in Initialize an entity can find any other entity by name.
            foreach (Entity entity in _entities)
                entity.Initialize(this);
            foreach (Entity entity in _entities)
                entity.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Entities stop while the screen is not ready, is covered by a non-overlay screen, or
            // is exiting; losing the focus alone does not stop them.
            if (!ScreenReady || coveredByOtherScreen || IsExiting)
                return;
            // Updates run over a copy of the entity list.
            foreach (Entity entity in _entities.ToArray())
                entity.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Deferred mode draws sprites in the order they are submitted, and the screen's
            // ScreenMatrix applies to every sprite in this batch.
            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenMatrix);
            // Ordered by DrawOrder, which is separate from UpdateOrder. A plain Entity is never
            // drawn, and neither are the drawable children below it.
            foreach (DrawableEntity entity in _entities.OfType<DrawableEntity>().OrderBy(e => e.DrawOrder))
                entity.Draw(gameTime);
            SpriteBatch.End();
        }
    }
}
