/*
 * Action that pairs two GameVariables, each kept with its name, with a ModifyMode, an int array of
 * values and an int array _previousRnd. The attribute table lists variableOne, variableTwo, mode
 * and values, and Act, Initialize and Load are overridden.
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
    class ModifyVariableByAnotherVariableAction : Action
    {
        GameVariable _variable;
        GameVariable _anotherVariable;
        int[] _values;
        ModifyMode _modifyMode;
        int[] _previousRnd;
        string _variableName;
        string _anotherVariableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"variableOne",1},{"variableTwo",1},
            {"mode", 1},
            {"values", 0},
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
