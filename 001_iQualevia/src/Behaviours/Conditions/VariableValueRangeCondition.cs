/*
 * Condition that relates one GameVariable to an integer range held in _rangeStart and _rangeEnd,
 * using a RangeComparisionMethod. The attribute table names the bounds targetMinValue and
 * targetMaxValue. The constructor takes the variable name, then the method, then start and end, so
 * callers must pass the method before the bounds.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.Extensions;

namespace iQualevia.Behaviours.Conditions
{
    class VariableValueRangeCondition : Condition
    {
        GameVariable _targetVariable;
        int _rangeStart;
        int _rangeEnd;
        RangeComparisionMethod _comparisionMethod;
        string _targetVariableName;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"variableName",1},{"targetMinValue", 1}, {"targetMaxValue", 1}, {"comparisionMethod", 1}, {"gameVariable",0},
		};

        public VariableValueRangeCondition()
        {
        }

        public VariableValueRangeCondition(string firstVariableName, RangeComparisionMethod comparisionMethod,
            int rangeStart, int rangeEnd)
        {
            _targetVariableName = firstVariableName;
            _comparisionMethod = comparisionMethod;
            _rangeStart = rangeStart;
            _rangeEnd = rangeEnd;
        }

        public override void Reset()
        {
            // The condition keeps no running state: it reads the variable on every check.
        }

        public override void Initialize(IGameContext context)
        {
            _targetVariable = context.GetGameVariable(_targetVariableName);
        }

        /// <summary>Inside takes both bounds in; Outside is everything else.</summary>
        public override bool Check()
        {
            bool inside = _targetVariable.Value >= _rangeStart && _targetVariable.Value <= _rangeEnd;
            return _comparisionMethod == RangeComparisionMethod.Inside ? inside : !inside;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _targetVariableName = xmlElement.GetString("variableName");
            _rangeStart = xmlElement.GetInt("targetMinValue");
            _rangeEnd = xmlElement.GetInt("targetMaxValue");
            _comparisionMethod = xmlElement.GetEnum<RangeComparisionMethod>("comparisionMethod");
        }
    }
}
