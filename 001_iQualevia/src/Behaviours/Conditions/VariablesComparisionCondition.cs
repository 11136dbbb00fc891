/*
 * Condition that pairs two GameVariables, each kept both by name and by reference, with a
 * ComparisionMethod and an integer _targetValue. The attribute table lists firstVariable,
 * secondVariable and comparisionMethod. One constructor takes no arguments, and the other takes
 * the two names and the method directly.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Extensions;

namespace iQualevia.Behaviours.Conditions
{
    class VariablesComparisionCondition : Condition
    {
        GameVariable _targetVariable;
        GameVariable _secondTargetVariable;
        int _targetValue;
        ComparisionMethod _comparisionMethod;
        string _targetVariableName;
        string _secondTargetVariableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
			{"firstVariable", 1}, {"secondVariable", 1}, {"comparisionMethod", 1},
        };

        public VariablesComparisionCondition()
        {
        }

        public VariablesComparisionCondition(string firstVariableName, string secondVariableName,
            ComparisionMethod comparisionMethod)
        {
            _targetVariableName = firstVariableName;
            _secondTargetVariableName = secondVariableName;
            _comparisionMethod = comparisionMethod;
        }

        public override void Initialize(IGameContext context)
        {
            _targetVariable = context.GetGameVariable(_targetVariableName);
            _secondTargetVariable = context.GetGameVariable(_secondTargetVariableName);
        }

        public override bool Check()
        {
            return Compare(_targetVariable.Value, _secondTargetVariable.Value, _comparisionMethod);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _targetVariableName = xmlElement.GetString("firstVariable");
            _secondTargetVariableName = xmlElement.GetString("secondVariable");
            _comparisionMethod = xmlElement.GetEnum<ComparisionMethod>("comparisionMethod");
        }
    }
}
