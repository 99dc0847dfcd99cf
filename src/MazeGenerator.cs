using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays a random perfect maze over the SizeInTiles grid: each tile is wall (occupied) or path, with
/// the entrance at tile (0, 0) and the exit at the far corner. Random.InitState repeats a maze.
/// </summary>
public class MazeGenerator : MonoBehaviour {

	public MazeCoord SizeInTiles;
	public float TileSize = 4f;
	public int NumKeys;

	public GameObject WallPrefab;
	public GameObject EndPrefab; // the object with MazeEndTrigger
	public GameObject DoorPrefab;
	public GameObject KeyChestPrefab;

	static readonly MazeCoord[] Dirs = { new MazeCoord(1, 0), new MazeCoord(-1, 0), new MazeCoord(0, 1), new MazeCoord(0, -1) };

	private bool[,] occupied;
	private MazeCoord[,] parent; // the next tile towards the entrance
	private List<MazeCoord> route = new List<MazeCoord>(); // entrance to exit

	public void GenerateMaze() {
		MazeCoord[] chests = new MazeCoord[NumKeys];
		int[] at = new int[NumKeys + 1];
		while (!Carve(chests, at)) {}

		for (int x = 0; x < SizeInTiles.x; x++)
			for (int z = 0; z < SizeInTiles.z; z++)
				if (occupied[x, z])
					Place(WallPrefab, new MazeCoord(x, z), Quaternion.identity);
		Place(EndPrefab, route[route.Count - 1], Quaternion.identity);

		for (int i = 0; i < NumKeys; i++) {
			// The chest faces its corridor; door i lies after key i's branch and before the next one's.
			Place(KeyChestPrefab, chests[i], Facing(chests[i], parent[chests[i].x, chests[i].z]));
			int d = Random.Range(at[i] + 1, at[i + 1]);
			Place(DoorPrefab, route[d], Facing(route[d - 1], route[d]));
		}
	}

	/// <summary>
	/// Tiles outside the grid are not occupied, so the floor's far edge takes the colour of the last
	/// tiles, as the near edge does of the first.
	/// </summary>
	public bool IsTileOccupied(int x, int z) {
		return InGrid(x, z) && occupied[x, z];
	}

	private bool InGrid(int x, int z) {
		return x >= 0 && z >= 0 && x < SizeInTiles.x && z < SizeInTiles.z;
	}

	private void Place(GameObject prefab, MazeCoord t, Quaternion rotation) {
		GameObject o = Instantiate(prefab, transform.position + new Vector3(t.x * TileSize, 0f, t.z * TileSize), rotation) as GameObject;
		o.transform.parent = transform;
	}

	private static Quaternion Facing(MazeCoord from, MazeCoord to) {
		return Quaternion.LookRotation(new Vector3(to.x - from.x, 0f, to.z - from.z));
	}

	/// <summary>
	/// Lays a maze and picks the key chests: chest i on a dead end whose branch joins the route at
	/// at[i], each at least two tiles past the one before, so a door fits between (at[NumKeys] is the
	/// exit). False when the dead ends cannot hold the keys.
	/// </summary>
	private bool Carve(MazeCoord[] chests, int[] at) {
		int sx = SizeInTiles.x, sz = SizeInTiles.z;
		occupied = new bool[sx, sz];
		for (int x = 0; x < sx; x++)
			for (int z = 0; z < sz; z++)
				occupied[x, z] = true;

		// Recursive backtracker over the cells on even tiles, carving the tile between two cells.
		List<MazeCoord> stack = new List<MazeCoord> { new MazeCoord(0, 0) };
		List<MazeCoord> next = new List<MazeCoord>();
		occupied[0, 0] = false;
		while (stack.Count > 0) {
			MazeCoord c = stack[stack.Count - 1];
			next.Clear();
			foreach (MazeCoord d in Dirs)
				if (IsTileOccupied(c.x + 2 * d.x, c.z + 2 * d.z))
					next.Add(new MazeCoord(c.x + 2 * d.x, c.z + 2 * d.z));
			if (next.Count == 0) {
				stack.RemoveAt(stack.Count - 1);
				continue;
			}
			MazeCoord n = next[Random.Range(0, next.Count)];
			occupied[(c.x + n.x) / 2, (c.z + n.z) / 2] = occupied[n.x, n.z] = false;
			stack.Add(n);
		}
		// With an even size the last cell is one tile short of the edge: a corridor joins it to the exit.
		for (int x = (sx - 1) & ~1; x < sx; x++)
			occupied[x, (sz - 1) & ~1] = false;
		for (int z = (sz - 1) & ~1; z < sz; z++)
			occupied[sx - 1, z] = false;

		// Walk the tree from the entrance; tiles without children are dead ends.
		parent = new MazeCoord[sx, sz];
		List<MazeCoord> ends = new List<MazeCoord>();
		stack.Add(new MazeCoord(0, 0));
		while (stack.Count > 0) {
			MazeCoord c = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			int children = 0;
			foreach (MazeCoord d in Dirs) {
				MazeCoord n = new MazeCoord(c.x + d.x, c.z + d.z);
				if (InGrid(n.x, n.z) && !occupied[n.x, n.z] && !n.Equals(parent[c.x, c.z])) {
					parent[n.x, n.z] = c;
					stack.Add(n);
					children++;
				}
			}
			if (children == 0)
				ends.Add(c);
		}

		route.Clear();
		for (MazeCoord t = new MazeCoord(sx - 1, sz - 1); ; t = parent[t.x, t.z]) {
			route.Insert(0, t);
			if (t.x == 0 && t.z == 0)
				break;
		}

		// Where each dead end's branch joins the route (the exit joins at its own end and never fits).
		List<int> joins = new List<int>();
		foreach (MazeCoord e in ends) {
			int j;
			for (MazeCoord t = e; (j = route.IndexOf(t)) < 0; t = parent[t.x, t.z]) {}
			joins.Add(j);
		}

		// latest[i]: the farthest join key i can have while the later keys still fit.
		int[] latest = new int[NumKeys];
		at[NumKeys] = route.Count - 1;
		for (int i = NumKeys - 1, limit = at[NumKeys]; i >= 0; limit = latest[i--]) {
			latest[i] = -1;
			foreach (int j in joins)
				if (j <= limit - 2 && j > latest[i])
					latest[i] = j;
			if (latest[i] < 0)
				return false;
		}
		List<int> fit = new List<int>();
		for (int i = 0, lo = 0; i < NumKeys; lo = at[i++] + 2) {
			fit.Clear();
			for (int k = 0; k < ends.Count; k++)
				if (joins[k] >= lo && joins[k] <= latest[i])
					fit.Add(k);
			int pick = fit[Random.Range(0, fit.Count)];
			chests[i] = ends[pick];
			at[i] = joins[pick];
		}
		return true;
	}
}
