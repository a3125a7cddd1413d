/*
 * Bonus tile that counts down once the game has started, shrinks away, and is handed back to the
 * board manager with false when its time runs out. Any tap counts as a match. Terminating it first
 * terminates the occupied neighbours in the 3 by 3 block around its seat. It then spawns the
 * manager's bomb effect and reports with true. FindZone classifies the seat's column and row as
 * first, middle or last, so ExplodeBomb only names neighbour seats that lie inside the grid.
 */
using UnityEngine;

public class ObjectBomb : BoardObject {

	/// <summary>
	/// Starts at 4.5 s, but the scale divides by 3 s, so the clamp keeps full size for the first
	/// 1.5 s and then shrinks linearly; with 1.5 s left the factor is 0.5.
	/// </summary>
	private float transcurrentTime = 4.5f;
	private float totaltimeDissapearing = 3f;

	public override bool CheckForMatch()
	{
		return true;
	}

	public override void Miss()
	{
		Debug.Log ("The bomb can be missed?");
		// A miss only cancels a running found wiggle and resets the rotation; nothing is reported.
		if (toFoundRunning) {
			StopCoroutine (CoroutineToFound);
			transform.rotation = Quaternion.identity;
		}
	}

	void Update()
	{
		if (Singleton<BoardManager>.Instance.gameHasStarted) {
			transcurrentTime -= Time.deltaTime;
			if (transcurrentTime > 0f) {
				float newScale = Singleton<BoardManager>.Instance.board.objectScale * (Mathf.Clamp01 (transcurrentTime / totaltimeDissapearing));
				transform.localScale = new Vector3 (newScale, newScale, 0f);
			} else {
				// Timeout passes false, whereas ObjectTerminate passes true after exploding.
				Singleton<BoardManager>.Instance.BombObjectTerminate (gameObject, seat, false);
			}                    
		}
	}
    
	public override void ObjectTerminate()
	{
		ExplodeBomb ();

		Instantiate (Singleton<BoardManager>.Instance.bombObject, 
			transform.position,
			Quaternion.identity);

		Singleton<BoardManager>.Instance.BombObjectTerminate(gameObject, seat, true);
	}

	void ExplodeBomb()
	{
		// Zone 0 is the first column or row, 1 a middle one and 2 the last. For example, with 5
		// columns seat 0 is in zones (0,0) and hits seats 1, 5 and 6.
		int[] zones = FindZone (seat);
		if (zones [0] == 0) {
			ExplodeObject (seat + 1);
			if (zones [1] == 0) {
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols +1 );
			}else if (zones [1] == 1) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols +1);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols +1);
			}else if (zones [1] == 2) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols + 1);
			}
		} else if (zones [0] == 1) {
			ExplodeObject (seat + 1);
			ExplodeObject (seat - 1);
			if (zones [1] == 0) {
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols + 1);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols -1);
			}else if (zones [1] == 1) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols +1);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols -1);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols +1);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols -1);
			}else if (zones [1] == 2) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols + 1);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols - 1);
			}
		} else if (zones [0] == 2) {
			ExplodeObject (seat - 1);
			if (zones [1] == 0) {
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols - 1);
			}else if (zones [1] == 1) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols -1);
				ExplodeObject (seat + Singleton<BoardManager>.Instance.gameCols -1);
			}else if (zones [1] == 2) {
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols);
				ExplodeObject (seat - Singleton<BoardManager>.Instance.gameCols -1);
			}
		}
	}

	int[] FindZone(int actualSeat)
	{
		int[] coor = new int[2];
		int[] zones = new int[2];
		// Seats are numbered row by row, so with 5 columns seat 12 is column 2, row 2.
		coor [0] = actualSeat % Singleton<BoardManager>.Instance.gameCols; //Columna donde se encuentra
		coor [1] = actualSeat / Singleton<BoardManager>.Instance.gameCols; //fila donde se encuentra
		if (coor [0] == 0) {
			zones [0] = 0;
		} else if ((coor [0] > 0) && (coor [0] < Singleton<BoardManager>.Instance.gameCols - 1)) {
			zones [0] = 1;
		} else {
			zones [0] = 2;
		}

		if (coor [1] == 0) {
			zones [1] = 0;
		} else if ((coor [1] > 0) && (coor [1] < Singleton<BoardManager>.Instance.gameRows - 1)) {
			zones [1] = 1;
		} else {
			zones [1] = 2;
		}

		return zones;
	}

	void ExplodeObject(int explodeObjectSeat)
	{
		// Only seats that hold an object not in transition are terminated; a neighbour that is
		// itself a bomb runs its own ObjectTerminate and explodes too.
		if (Singleton<BoardManager>.Instance.board.Seats[explodeObjectSeat].used && !Singleton<BoardManager>.Instance.board.Seats[explodeObjectSeat].transition) {
			Singleton<BoardManager>.Instance.board.Seats [explodeObjectSeat].obj.ObjectTerminate ();
		}
	}
}
