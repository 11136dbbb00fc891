/*
 * Action that holds a screen name, a slow-loading flag and the game context from Initialize. Its
 * attribute table lists screenName and loadingIsSlow, and loadingIsSlow also appears in a second
 * table named for defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.States;
using iQualevia.Screens;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    /// <summary>
    /// Marked Obsolete with a message naming AddScreenAction, so every use of this class is flagged
    /// at build time.
    /// </summary>
    [Obsolete("Now this action is useless; use instead AddScreenAction")]
    class LoadScreenAction : Action
    {
        bool _loadingIsSlow;
        string _screenName;
        IGameContext _context;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"screenName",1}, {"loadingIsSlow",0},
		};

        static Dictionary<string, int> attributesAndElementsDefault = new Dictionary<string, int>
		{
			{"loadingIsSlow",0},
		};

		public override void Act(GameTime gameTime)
        {
            LoadingScreen.Load(_context.ScreenManager, _loadingIsSlow, null, new EntityScreen(_context.ScreenManager, _screenName));
        }

        public override void Initialize(IGameContext context)
        {
            _context = context;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _screenName = xmlElement.GetString("screenName");
            _loadingIsSlow = xmlElement.GetBool("loadingIsSlow", true);
        }
    }
}
