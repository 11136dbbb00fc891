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
            int other = _anotherVariable.Value;
            switch (_modifyMode)
            {
                case ModifyMode.Set: _variable.SetValue(other); break;
                case ModifyMode.Add: _variable.SetValue(_variable.Value + other); break;
                case ModifyMode.Subtract: _variable.SetValue(_variable.Value - other); break;
                case ModifyMode.ValueAt: _variable.SetValue(_values[other]); break;
                case ModifyMode.Random:
                    // A random one of the values, other than the one picked last time.
                    int index;
                    do
                        index = Random.Shared.Next(_values.Length);
                    while (_values.Length > 1 && index == _previousRnd[0]);
                    _previousRnd[0] = index;
                    _variable.SetValue(_values[index]);
                    break;
            }
        }

        public override void Initialize(IGameContext context)
        {
            _variable = context.GetGameVariable(_variableName);
            _anotherVariable = context.GetGameVariable(_anotherVariableName);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _variableName = xmlElement.GetString("variableOne");
            _anotherVariableName = xmlElement.GetString("variableTwo");
            _modifyMode = xmlElement.GetEnum<ModifyMode>("mode");
            string values = xmlElement.GetString("values", "");
            _values = Array.ConvertAll(values.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), v => int.Parse(v.Trim()));
            _previousRnd = new[] { -1 };
        }
    }
}
