/*
 * Regular tile that matches only when its object number equals the manager's selected word number.
 * A miss is reported to the manager, plays the scale pulse and jitters the tile around its seat
 * for 0.4 s. Termination stops any running animation and resets rotation or parent scale so the
 * object is not left mid-animation. It then spawns smoke and hands the object back to the manager.
 */
using UnityEngine;

public class ObjectCommon : BoardObject {

	public override bool CheckForMatch()
	{
        if (objectNumber == Singleton<BoardManager>.Instance.selectedWordNumber)
            return true;
        else
            return false;
	}

	public override void Miss()
	{
		Singleton<BoardManager>.Instance.ObjectMissed ();
		// Spawn and miss both drive the parent's scale, so the pulse is skipped while either is
		// running.
		if (!spawnAnimRunning && !missAnimRunning) {
            CoroutineMiss = MissAnim();
            StartCoroutine (CoroutineMiss);
		}
		ShakeObject ();
	}

	public override void ObjectTerminate()
	{
		if (toFoundRunning) {
			StopCoroutine (CoroutineToFound);
			transform.rotation = Quaternion.identity;
		}
		if (spawnAnimRunning) {
			StopCoroutine (CoroutineSpawn);
			transform.parent.localScale = new Vector3 (1, 1, transform.parent.localScale.z);
		}
		if (missAnimRunning) {
			StopCoroutine (CoroutineMiss);
			transform.parent.localScale = new Vector3 (1, 1, transform.parent.localScale.z);
		}

		Instantiate (Singleton<BoardManager>.Instance.smokeObject, 
			transform.position,
			Quaternion.identity);
		Singleton<BoardManager>.Instance.CommonObjectTerminate(gameObject, seat);
	}

	public void ShakeObject()
	{
		// ObjectShake repeats every 0.01 s until StopShakingObject cancels it 0.4 s later.
		InvokeRepeating ("ObjectShake", 0, 0.01f);
		Invoke ("StopShakingObject", 0.4f);
	}

	void ObjectShake()
	{
		float xShake = Random.Range (-1f, 1f) * Singleton<BoardManager>.Instance.shakeAmount;
		float yShake = Random.Range (-1f, 1f) * Singleton<BoardManager>.Instance.shakeAmount;
		// Offsets are taken from the seat position, not the current one, so the jitter never
		// drifts and StopShakingObject can return the tile exactly.
		gameObject.transform.position = new Vector3(Singleton<BoardManager>.Instance.board.Seats [seat].pos.x + xShake, Singleton<BoardManager>.Instance.board.Seats [seat].pos.y + yShake, transform.position.z);
	}

	void StopShakingObject()
	{
		CancelInvoke ("ObjectShake");
		gameObject.transform.position = new Vector3(Singleton<BoardManager>.Instance.board.Seats [seat].pos.x , Singleton<BoardManager>.Instance.board.Seats [seat].pos.y, transform.position.z);
	}


}
