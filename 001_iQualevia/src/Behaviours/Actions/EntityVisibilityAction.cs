/*
 * Action aimed at a DrawableEntity named by _entityName, with an ActionMode and a flag for whether
 * the entity's children are included. The attribute table lists actionMode, entityName and
 * affectChildren, the same three settings the fields hold.
 */
using System;
using System.Collections.Generic;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using System.Xml.Linq;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class EntityVisibilityAction : Action
    {
        DrawableEntity _drawableEntity;
        ActionMode _actionMode;
        string _entityName;
        bool _affectChildren;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"actionMode",1},{"entityName",1},{"affectChildren", 1}
		};

        public override void Act(GameTime gameTime)
        {
           
        }

        public override void Initialize(IGameContext context)
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
           
        }
    }
}
