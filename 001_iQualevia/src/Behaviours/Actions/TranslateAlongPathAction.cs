/*
 * Action that holds a path as two XNA Curve objects, one for X and one for Y, together with a
 * CurveTangent setting. It also keeps a time and a running current time, the last X and Y, and the
 * target entity's TransformationComponent. Act and Reset are overridden, and the attribute table
 * lists entityName, path and timeAction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using iQualevia.Entities.Components;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using System.Globalization;
using iQualevia.Extensions;
using Microsoft.Xna.Framework.Content;
using iQualevia.States;
using iQualevia.Managers;
using Microsoft.Xna.Framework.Input;

namespace iQualevia.Behaviours.Actions
{
    class TranslateAlongPathAction : Action
    {
        float _time;
        /// <summary>
        /// Readonly fields fix which Curve objects are used once construction ends, though each
        /// curve's keys stay editable.
        /// </summary>
        readonly Curve _pathX;
        readonly Curve _pathY;
        float _lastX;
        float _lastY;
        float _currentTime;
        TransformationComponent _entityTransformation;
        CurveTangent _tangents;
        string _entityName;

        static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"entityName",1}, {"path",1},
            {"timeAction", 1},
        };

        public TranslateAlongPathAction()
        {
            _pathX = new Curve();
            _pathY = new Curve();
        }

        public override void Act(GameTime gameTime)
        {
            // The entity moves by the path's change since the last frame, so the path is relative
            // to where the entity stood when the action began.
            _currentTime = Math.Min(_currentTime + (float)gameTime.ElapsedGameTime.TotalMilliseconds, _time);
            float position = _time > 0 ? _currentTime / _time : 1;
            float x = _pathX.Evaluate(position);
            float y = _pathY.Evaluate(position);
            _entityTransformation.AdjustPosition(new Vector2(x - _lastX, y - _lastY));
            _lastX = x;
            _lastY = y;
        }
        
        public override void Reset()
        {
            _currentTime = 0;
            _lastX = _pathX.Evaluate(0);
            _lastY = _pathY.Evaluate(0);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _entityName = xmlElement.GetString("entityName");
            _time = xmlElement.GetFloat("timeAction");
            _tangents = xmlElement.GetEnum<CurveTangent>("tangents", CurveTangent.Smooth);
            // The path is "x,y x,y ...": points passed at even steps of the action's time.
            string[] points = xmlElement.GetString("path").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < points.Length; i++)
            {
                string[] xy = points[i].Split(',');
                float position = points.Length > 1 ? i / (float)(points.Length - 1) : 0;
                _pathX.Keys.Add(new CurveKey(position, float.Parse(xy[0], CultureInfo.InvariantCulture)));
                _pathY.Keys.Add(new CurveKey(position, float.Parse(xy[1], CultureInfo.InvariantCulture)));
            }
            _pathX.ComputeTangents(_tangents);
            _pathY.ComputeTangents(_tangents);
        }

        public override void Initialize(IGameContext context)
        {
            _entityTransformation = context.GetEntity(_entityName).GetComponent<TransformationComponent>();
            Reset();
        }
    }
}
