/*
 * Action that targets a DrawableEntity by name with an integer order, both listed in its attribute
 * table, and keeps the game context from Initialize.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.States;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class ChangeDrawOrderAction : Action
    {
        string _entityName;
        DrawableEntity _drawableEntity;
        int _order;
        IGameContext _context;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"entityName",1},{"order",1}
		};

        public override void Act(GameTime gameTime)
        {
            _drawableEntity.DrawOrder = _order;
        }
        public override void Initialize(IGameContext context)
        {
            _context = context;
            _drawableEntity = (DrawableEntity)context.GetEntity(_entityName);
        }
        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _entityName = xmlElement.GetString("entityName");
            _order = xmlElement.GetInt("order");
        }
    }
}
