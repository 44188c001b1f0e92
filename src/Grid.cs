using Microsoft.Xna.Framework;

namespace WithFarseer{
	class Grid{
		public Point position;
		public bool occupied;
		//neighbors: left, up, right, down  (4 directions)
		public Grid[] neighbors;

		/// <summary>
		/// Followed back from the goal to rebuild the found path.
		/// </summary>
		public Grid parent;
		public bool inOlist;
		public bool inClist;

		//"header" values following A* theory, used in pathfinding
		public float distToGoal; //hueristic
		public float distTraveled; //from source
	}
}
