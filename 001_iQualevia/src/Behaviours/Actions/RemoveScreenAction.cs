/*
 * Action that holds a screen name and the game context given to Initialize, with screenName as the
 * only entry in its attribute table.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using iQualevia.States;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace iQualevia.Behaviours.Actions
{
    class RemoveScreenAction :Action
    {
        string _screenName;
        IGameContext _context;

		/// <summary>
		/// Lists the XML attribute or element names this action knows, each paired with an int
		/// flag.
		/// </summary>
		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"screenName",1},
		};

		public override void Act(GameTime gameTime)
        {
            foreach (GameScreen screen in _context.ScreenManager.GetScreens())
            {
                if (screen.ScreenName == _screenName)
                    screen.ExitScreen();
            }
        }

        public override void Initialize(IGameContext context)
        {
            _context = context;
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _screenName = xmlElement.GetString("screenName");
        }
    }
}
