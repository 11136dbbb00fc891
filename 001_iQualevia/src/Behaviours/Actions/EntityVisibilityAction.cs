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
            SetVisibility(_drawableEntity);
        }

        private void SetVisibility(DrawableEntity entity)
        {
            entity.Visible = _actionMode == ActionMode.Show || (_actionMode == ActionMode.Toggle && !entity.Visible);
            if (!_affectChildren)
                return;
            foreach (Entity child in entity.Children)
            {
                if (child is DrawableEntity drawableChild)
                    SetVisibility(drawableChild);
            }
        }

        public override void Initialize(IGameContext context)
        {
            _drawableEntity = (DrawableEntity)context.GetEntity(_entityName);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _actionMode = xmlElement.GetEnum<ActionMode>("actionMode");
            _entityName = xmlElement.GetString("entityName");
            _affectChildren = xmlElement.GetBool("affectChildren");
        }
    }
}
