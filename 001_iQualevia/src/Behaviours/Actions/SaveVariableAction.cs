/*
 * Action that refers to a GameVariable by name, listed as gameVariable in its attribute table. It
 * keeps both the name and a GameVariable reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class SaveVariableAction : Action
    {
        GameVariable _variable;
        string _variableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"gameVariable",1},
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
