/*
 * Builds a maze level on Start from a difficulty: it sizes the maze, picks a key count, generates
 * it, refreshes the floor mesh, shifts the scenery and records a Maze game start.
 */
using UnityEngine;

[RequireComponent (typeof (MazeGenerator))]
public class MazeDirector : MonoBehaviour {

	public Transform SceneryToMove;
	public FloorVertexColorizer Floor;
	public int OverrideLevel = -1;
	public int FirstLevelWithKey;
	public int FirstLevelWithTwoKeys;

	private MazeGenerator generator;

	public void Start() {
		int difficulty = GetDifficulty ();

		// Generate the maze.
		generator = GetComponent<MazeGenerator> ();
		// Difficulty 1 gives 6x6; other levels add the difficulty to 6 on each side, so level 3
		// gives 9x9.
		if (difficulty == 1) {
			generator.SizeInTiles = new MazeCoord (6, 6);
		} else {
			generator.SizeInTiles = new MazeCoord (6 + difficulty, 6 + difficulty);
		}

		if (difficulty >= FirstLevelWithTwoKeys) {
			generator.NumKeys = 2;
		} else if (difficulty >= FirstLevelWithKey) {
			generator.NumKeys = 1;
		} else {
			generator.NumKeys = 0;
		}
		generator.GenerateMaze ();

		Floor.UpdateMesh ();

		// Move scenery outside of the maze
		Vector3 sceneryPos = SceneryToMove.position;
		// The shift grows as the maze gets smaller than 16 tiles; a 9x9 maze moves the scenery by
		// (7, 0, 7).
		sceneryPos -= new Vector3 ((16-generator.SizeInTiles.x), 0f, (16-generator.SizeInTiles.z));
		SceneryToMove.position = sceneryPos;
		ScoreSerializer.StartedGame ("Maze");
	}

	public int GetDifficulty() {
		if (OverrideLevel > 0)
			return OverrideLevel;

		return PlayerPrefs.GetInt (Application.loadedLevelName + "Difficulty", 1);
	}
}
