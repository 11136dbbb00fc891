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
            
        }

        public override void Initialize(IGameContext context)
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }
    }
}
