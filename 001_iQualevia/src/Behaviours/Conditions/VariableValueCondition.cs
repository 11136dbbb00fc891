/*
 * Condition that relates one GameVariable, named by a string, to an integer target value through a
 * ComparisionMethod. The attribute table lists variableName, targetValue, comparisionMethod and
 * gameVariable. The second constructor takes the name, the value and the method directly.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Extensions;

namespace iQualevia.Behaviours.Conditions
{
    class VariableValueCondition : Condition
    {
        GameVariable _targetVariable;
        int _targetValue;
        ComparisionMethod _comparisionMethod;
        string _targetVariableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
			{"variableName", 1}, {"targetValue", 1}, {"comparisionMethod", 1}, {"gameVariable",0}
        };

        public VariableValueCondition()
        {
        }

        public VariableValueCondition(string targetVariableName, int targetValue, ComparisionMethod comparisionMethod)
        {
            _targetVariableName = targetVariableName;
            _targetValue = targetValue;
            _comparisionMethod = comparisionMethod;
        }

        public override void Initialize(IGameContext context)
        {
            _targetVariable = context.GetGameVariable(_targetVariableName);
        }

        public override bool Check()
        {
            return Compare(_targetVariable.Value, _targetValue, _comparisionMethod);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _targetVariableName = xmlElement.GetString("variableName");
            _targetValue = xmlElement.GetInt("targetValue");
            _comparisionMethod = xmlElement.GetEnum<ComparisionMethod>("comparisionMethod");
        }
    }
}
