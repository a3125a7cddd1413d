/*
 * Effect that eases toward the points icon at half the clock effect's speed; on arrival, or once
 * the game stops, it adds points and deactivates itself.
 */
using UnityEngine;

public class ObjectStarFlying : MonoBehaviour {

	private float speed = 8f;

	void Start()
	{
		
	}

	void OnEnable()
	{
        // Same sizing as the clock effect: a tenth of the shorter screen side minus 8, over 128.
        float scale = (Screen.height < Screen.width) ? ((Screen.height * 0.1f)-8f)/128f : ((Screen.width * 0.1f)-8f)/128f;
		gameObject.transform.localScale = new Vector2(scale, scale);
	}

	void Update () 
	{
		if (Singleton<BoardManager>.Instance.gameHasStarted) {
			// Targets iconPointsRect but checks arrival against iconPoints' transform, within 0.1
			// units.
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, Singleton<BoardManager>.Instance.iconPointsRect.position, Time.deltaTime * speed);

			if (Vector3.Distance (gameObject.transform.position, Singleton<BoardManager>.Instance.iconPoints.transform.position) <= 0.1) {
				Terminate ();
			}
		}else{
			Terminate ();
		}
	}

	void Terminate()
	{
        Singleton<BoardManager>.Instance.AddPoints();
		gameObject.SetActive (false);
	}
}
