/*
 * EventArgs that carries a PlayerIndex, passed in through the constructor and exposed read-only
 * through the PlayerIndex property.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using iQualevia.States;

namespace iQualevia.Screens
{
	class PlayerIndexEventArgs : EventArgs
	{
		PlayerIndex playerIndex;

		public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			this.playerIndex = playerIndex;
		}

		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
		}
	}
}
