/*
 * Named integer variable: the readonly name is set once in the constructor and exposed through
 * Name, while the value changes through SetValue.
 */
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Managers;

namespace iQualevia.Behaviours
{
    public class GameVariable
    {
        private readonly string _name;
        private int _value;

        public GameVariable(string name, int value)
        {
            _name = name;
            _value = value;
        }

        public int Value
        {
            get { return _value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public void SetValue(int val)
        {
            _value = val;
        }
    }
}
