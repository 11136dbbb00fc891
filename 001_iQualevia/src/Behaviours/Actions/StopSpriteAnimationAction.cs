/*
 * Action that targets an AnimatingSpriteComponent by entity name and carries a stopAfterPlayback
 * flag, both listed in its attribute table. It stores a direct reference to the component
 * alongside the entity's name.
 */
using System;
using System.Collections.Generic;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using System.Xml.Linq;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class StopSpriteAnimationAction : Action
    {
        AnimatingSpriteComponent _entityAnimatingSpriteComponent;
        string _entityName;
        bool _stopAfterPlayback;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"entityName",1}, {"stopAfterPlayback",1},
		};
        
        public override void Act(GameTime gameTime)
        {
            // Either the running playback ends at its last frame, or the animation stops at once.
            if (_stopAfterPlayback)
                _entityAnimatingSpriteComponent.SetAnimationRepeat(false);
            else
                _entityAnimatingSpriteComponent.StopAnimation();
        }

        public override void Initialize(IGameContext context)
        {
            _entityAnimatingSpriteComponent = context.GetEntity(_entityName).GetComponent<AnimatingSpriteComponent>();
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _entityName = xmlElement.GetString("entityName");
            _stopAfterPlayback = xmlElement.GetBool("stopAfterPlayback");
        }
    }
}
