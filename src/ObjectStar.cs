/*
 * Timed bonus tile with the same countdown as the bomb and clock: full size for 1.5 s after the
 * game starts, then it shrinks over 3 s and is reported with false. Tapping always matches.
 * Terminating it spawns the manager's star effect and reports with true.
 */
using UnityEngine;

public class ObjectStar : BoardObject {

	private float transcurrentTime = 4.5f;
	private float totaltimeDissapearing = 3f;

	public override bool CheckForMatch()
	{
		return true;
	}

	public override void Miss()
	{
		Debug.Log ("The star can be missed?");
		// A miss only cancels a running found wiggle and resets the rotation.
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
				Singleton<BoardManager>.Instance.StarObjectTerminate (gameObject, seat, false);
			}                    
		}
	}

	public override void ObjectTerminate()
	{
		Instantiate (Singleton<BoardManager>.Instance.starObject, 
			transform.position,
			Quaternion.identity);
		
		Singleton<BoardManager>.Instance.StarObjectTerminate(gameObject, seat, true);
	}
}
