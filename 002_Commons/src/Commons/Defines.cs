/*
 * Shared constants; (-1, -1) marks a grid position that is not valid.
 */
using Microsoft.Xna.Framework;

namespace Commons
{
	public class Defines
	{
		public Defines ()
		{
		}

		public static readonly Vector2 InvalidGridPosition = new Vector2(-1, -1);
	}
}
