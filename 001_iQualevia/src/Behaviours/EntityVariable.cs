/*
 * Named holder for an Entity value. The name field is readonly, so only the constructor can set
 * it, while the held entity can change through SetValue.
 */
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Managers;

namespace iQualevia.Behaviours
{
    public class EntityVariable
    {
        private readonly string _name;
        private Entity _value;

        public EntityVariable(string name, Entity value)
        {
            _name = name;
            _value = value;
        }

        public Entity Value
        {
            get { return _value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public void SetValue(Entity val)
        {
            _value = val;
        }
    }
}
