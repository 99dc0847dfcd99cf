using UnityEngine;

// MazeCoord: a data structure that contains one cell coordinate in a maze.
// A coordinate is an (x,y) position in the grid where each cell of the whole maze resides.
// Negative x is to the west, positive x is east.
// Negative z is to the south, positive z is north. y is assumed to be 0.
[System.Serializable]
public struct MazeCoord {
	public int x, z; // x and z coordinates of a cell in the maze

	public MazeCoord(int x, int z) {
		this.x = x;
		this.z = z;
	}

	// Accessor to see if this MazeCoord equals another MazeCoord.
	public override bool Equals(System.Object obj) {
		// Anything that is not a MazeCoord, including null, is unequal.
		if (obj is MazeCoord) {
			MazeCoord mc = (MazeCoord)obj;
			return mc.x == this.x && mc.z == this.z;			
		}
		return false;
	}

	// We need to override GetHashCode since we override Equals.
	public override int GetHashCode() {
		// Unique while z stays within 0 to 999, e.g. (3, 4) gives 3004; a collision only slows
		// lookups.
		return this.x * 1000 + this.z;
	}
}
