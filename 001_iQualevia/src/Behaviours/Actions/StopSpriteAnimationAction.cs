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
            
        }

        public override void Initialize(IGameContext context)
        {
            
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            
        }
    }
}
