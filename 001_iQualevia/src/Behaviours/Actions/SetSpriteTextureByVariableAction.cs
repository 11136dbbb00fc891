/*
 * Action that keeps an entity's SpriteComponent and a GameVariable, each with its name, plus an
 * update-bounds flag and a Flipping value. These match the kinds of arguments
 * SpriteComponent.SetTexture takes alongside a texture name or number. The attribute table lists
 * gameVariable, entityName and textureByVariable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.States;
using iQualevia.Maths;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
	class SetSpriteTextureByVariableAction : Action
	{
	    SpriteComponent _entitySpriteComponent;
		string _entityName;
        bool _updateBounds;
        GameVariable _variable;
        string _variableName;
        Flipping _flipping;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"gameVariable",1},{"entityName",1},{"textureByVariable",1},
		};

        public override void Act(GameTime gameTime)
        {
            _entitySpriteComponent.SetTexture(_variable.Value, _updateBounds, _flipping);
        }

        public override void Initialize(IGameContext context)
        {
            _variable = context.GetGameVariable(_variableName);
            _entitySpriteComponent = context.GetEntity(_entityName).GetComponent<SpriteComponent>();
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _variableName = xmlElement.GetString("gameVariable");
            _entityName = xmlElement.GetString("entityName");
            // The variable's value is the number of the texture; the element says how it is set.
            XElement textureByVariable = xmlElement.Element("textureByVariable") ?? new XElement("textureByVariable", xmlElement.Attributes());
            _updateBounds = textureByVariable.GetBool("updateBounds");
            _flipping = textureByVariable.GetEnum<Flipping>("flipping", Flipping.None);
        }
    }
}
