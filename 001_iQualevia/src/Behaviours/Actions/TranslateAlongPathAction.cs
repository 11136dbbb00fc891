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

        public override void Act(GameTime gameTime)
        {
            
        }
        
        public override void Reset()
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }

        public override void Initialize(IGameContext context)
        {
            
        }
    }
}
