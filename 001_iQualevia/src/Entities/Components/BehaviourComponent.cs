/*
 * The behaviour an entity's XML gives: condition elements, numbered from 0 in their order, joined
 * by a logic expression over those numbers, and action elements run when it holds. With a trigger
 * (clickedOrTapped, pointed or holded) it also needs the entity's InteractionComponent to report
 * that. The actions are reset and run once each time the whole turns true, or, when continuous,
 * run on every frame while it holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using iQualevia.Behaviours;
using iQualevia.Extensions;
using Action = iQualevia.Behaviours.Action;

namespace iQualevia.Entities.Components
{
    public class BehaviourComponent : EntityComponent
    {
        /// <summary>
        /// Every entry is optional, so CheckAttributes never throws here; the condition and action
        /// child elements need no entry.
        /// </summary>
        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
        {
            {"expression", 0}, {"trigger", 0}, {"continuous", 0}
        };

        /// <summary>
        /// Conditions in document order; a condition's position in this list is the number the
        /// expression uses for it.
        /// </summary>
        private readonly List<Condition> _conditions = new List<Condition>();
        private readonly List<Action> _actions = new List<Action>();
        private LogicExpression _expression;
        private string _trigger;
        private bool _continuous;
        /// <summary>
        /// Whether the behaviour held on the previous update; this is what marks the frame it turns
        /// from false to true.
        /// </summary>
        private bool _held;
        /// <summary>
        /// Looked up in Initialize and needed only when a trigger is set.
        /// </summary>
        private InteractionComponent _interaction;

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _trigger = xmlElement.GetString("trigger");
            _continuous = xmlElement.GetBool("continuous");
            foreach (XElement element in xmlElement.Elements())
            {
                string name = element.Name.LocalName;
                // Looks in this assembly for a class named like the element, first under
                // iQualevia.Behaviours.Conditions, then under iQualevia.Behaviours.Actions, so a
                // condition class hides an action class of the same name.
                Type type = typeof(Condition).Assembly.GetType(typeof(Condition).Namespace + ".Conditions." + name)
                    ?? typeof(Condition).Assembly.GetType(typeof(Condition).Namespace + ".Actions." + name);
                // Rejects unknown names, abstract classes and classes that are neither a condition
                // nor an action; CreateInstance then needs a public parameterless constructor.
                if (type == null || type.IsAbstract || !(typeof(Condition).IsAssignableFrom(type) || typeof(Action).IsAssignableFrom(type)))
                    throw new InvalidDataException(string.Format("<{0}> in a behaviour of entity '{1}' is no condition or action", name, Entity.Name));
                object part = Activator.CreateInstance(type);
                if (part is Condition condition)
                {
                    condition.Load(element, readRealtimeData);
                    _conditions.Add(condition);
                }
                else
                {
                    ((Action)part).Load(element, readRealtimeData);
                    _actions.Add((Action)part);
                }
            }
            // Read after every condition is loaded. Without an expression, the trigger alone
            // decides whether the behaviour holds.
            string expression = xmlElement.GetString("expression");
            if (expression == null)
                return;
            // The first lambda checks a condition by its number when the expression is evaluated.
            // The second accepts only numbers below the condition count: with three conditions, 0
            // to 2 exist and 3 does not.
            _expression = new LogicExpression(expression, index => _conditions[index].Check(), index => index < _conditions.Count);
            if (!_expression.IsValid)
                throw new InvalidDataException(string.Format("The expression '{0}' of a behaviour of entity '{1}' is malformed", expression, Entity.Name));
        }

        internal override void Initialize(IGameContext context)
        {
            _interaction = Entity.GetComponent<InteractionComponent>();
            // Looked up here rather than in Load, since Entity.Initialize runs after all of the
            // entity's components have been added.
            if (_trigger != null && _interaction == null)
                throw new InvalidDataException(string.Format("Entity '{0}' has a behaviour on {1} but no InteractionComponent", Entity.Name, _trigger));
            foreach (Condition condition in _conditions)
                condition.Initialize(context);
            foreach (Action action in _actions)
                action.Initialize(context);
        }

        /// <summary>
        /// Whether the trigger reports now, always true with no trigger. An unknown trigger name
        /// with an InteractionComponent present passes Initialize and throws on the first update.
        /// </summary>
        private bool Triggered
        {
            get
            {
                switch (_trigger)
                {
                    case null: return true;
                    case "clickedOrTapped": return _interaction.IsClickedOrTapped;
                    case "pointed": return _interaction.IsPointed;
                    case "holded": return _interaction.IsHolded;
                    default: throw new InvalidDataException(string.Format("Entity '{0}' has a behaviour on an unknown trigger '{1}'", Entity.Name, _trigger));
                }
            }
        }

        protected override void LocalUpdate(GameTime gameTime)
        {
            // The trigger is read first, so the expression is not evaluated while the trigger is
            // off.
            bool holds = Triggered && (_expression == null || _expression.Evaluate());
            // Only on the frame the behaviour turns true are the actions reset, so each run starts
            // from a fresh state.
            if (holds && !_held)
            {
                foreach (Action action in _actions)
                    action.Reset();
            }
            // Holding on frames 1 to 3 and not on frame 4: a non-continuous behaviour acts once,
            // on frame 1; a continuous one acts on frames 1, 2 and 3. In both cases the reset
            // happens only on frame 1.
            if (holds && (_continuous || !_held))
            {
                foreach (Action action in _actions)
                    action.Act(gameTime);
            }
            // Kept for the next frame's test. While the component is disabled this method does not
            // run, so _held keeps its last value.
            _held = holds;
        }
    }
}
