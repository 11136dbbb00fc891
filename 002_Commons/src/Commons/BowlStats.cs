/*
 * Holds one level's results per bowl type, each recorded once through an Add method; the gem and
 * monster getters return -1 when nothing was recorded.
 */
using System.Collections.Generic;

namespace Commons {
	public class BowlStats {
		// MEMBERS

		private string levelName;

		public enum BowlType {
			Unknown = 0,
			Gold = 1,
			Silver = 2,
			Brown = 3
		}

		private Dictionary<BowlType, float> Times = new Dictionary<BowlType, float>();
		public Dictionary<BowlType, int> Monsters = new Dictionary<BowlType, int>();
		public Dictionary<BowlType, int> Gems = new Dictionary<BowlType, int>();

		// METHODS
		public BowlStats(string levelName = "") {
			this.levelName = levelName;
		}

		public void AddTime(BowlType type, float time) {
			// Add throws on a second time for the same bowl type.
			Times.Add (type, time);
		}

		public float GetTime(BowlType type) {
			// Throws when no time was recorded, unlike the gem and monster getters.
			return (Times [type]);
		}

		public void AddGems(BowlType bowlType, int gems) {
			Gems.Add (bowlType, gems);
		}

		public int GetGems(BowlType type) {
			if (!Gems.ContainsKey (type))
				return -1;
			return (Gems [type]);
		}

		public void AddMonsters(BowlType bowlType, int monsters) {
			Monsters.Add (bowlType, monsters);
		}

		public int GetMonsters(BowlType type) {
			if (!Monsters.ContainsKey (type))
				return -1;
			return (Monsters [type]);
		}
	}
}
