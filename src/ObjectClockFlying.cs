/*
 * Effect that eases toward the clock icon while the game runs; on arrival, or once the game stops,
 * it adds time through the board manager and deactivates itself.
 */
using UnityEngine;

public class ObjectClockFlying : MonoBehaviour {

	private float speed = 16f;

	void Start()
	{
	
	}

	void OnEnable()
	{
        // Size is a tenth of the shorter screen side minus 8, over 128; a 1080-wide portrait
        // screen gives (108 - 8) / 128 ≈ 0.78.
        float scale = (Screen.height < Screen.width) ? ((Screen.height * 0.1f)-8f)/128f : ((Screen.width * 0.1f)-8f)/128f;
		gameObject.transform.localScale = new Vector2(scale, scale);
	}

	void Update () 
	{
		if (Singleton<BoardManager>.Instance.gameHasStarted) {
			// Each frame covers deltaTime × 16 of the remaining distance, so the motion slows on
			// approach; it targets iconClockRect but measures arrival against iconClock's
			// transform.
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, Singleton<BoardManager>.Instance.iconClockRect.position, Time.deltaTime * speed);

			if (Vector3.Distance (gameObject.transform.position, Singleton<BoardManager>.Instance.iconClock.transform.position) <= 0.1) {
				Terminate ();
			}
		}else{
			Terminate ();
		}
	}

	void Terminate()
	{
		Singleton<BoardManager>.Instance.AddTime ();
		gameObject.SetActive (false);
	}
}
