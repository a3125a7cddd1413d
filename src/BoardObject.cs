/*
 * Base behaviour for a tile that sits in a board seat. It sizes itself and its parent's collider
 * from the board's object scale, and it keeps its seat index and object number. It also runs three
 * coroutine animations: a spawn grow-in and a miss pulse on the parent's scale, and a found wiggle
 * on its own rotation. Subclasses decide what a match, a miss and termination mean. The colliders
 * come from the parent in Awake, so Initialize and RecalculateScale need a parent that has a
 * BoxCollider2D. The coroutine handles and running flags are exposed so a subclass can stop an
 * animation midway and restore scale or rotation itself.
 */
using UnityEngine;
using System.Collections;

public abstract class BoardObject : MonoBehaviour {

	[SerializeField]protected BoxCollider2D coll;
	[SerializeField]protected Collider2D myCollider;
	private float spawnTime = 0.3f;
	private float missTime = 0.15f;
	private float toFoundTime = 0.4f;
	private int toFoundAngle = 20;
	[SerializeField]public  SpriteRenderer svgRenderer;

	public bool rdyToSwap;
	public int seat;
	public int objectNumber;
	protected bool missAnimRunning = false;
	protected bool spawnAnimRunning = false;
	protected bool toFoundRunning = false;
	/// <summary>
	/// Handles of the latest animation coroutines, kept for StopCoroutine; each is overwritten when
	/// its animation is started again.
	/// </summary>
	public 	  IEnumerator CoroutineToFound;
	public    IEnumerator CoroutineMiss;
	public	 IEnumerator CoroutineSpawn;

	public abstract bool CheckForMatch();

	public abstract void Miss();

	public abstract void ObjectTerminate();

	void Awake()
	{
		// Both fields read components of the parent; a BoxCollider2D satisfies both lookups, so
		// the two fields can hold the same collider.
		myCollider = transform.parent.GetComponent<Collider2D> ();
		coll = transform.parent.GetComponent<BoxCollider2D> ();
	}

	public virtual void Initialize(int assignSeat, int objectsPxSize)
	{
		gameObject.transform.localScale = new Vector2 (Singleton<BoardManager>.Instance.board.objectScale, Singleton<BoardManager>.Instance.board.objectScale);
		// Collider side is pixel size times objectScale, e.g. 128 px at scale 0.5 gives a 64 by 64
		// collider; the flags below are cleared so a reused object starts idle.
		coll.size = new Vector2 (objectsPxSize * Singleton<BoardManager>.Instance.board.objectScale, objectsPxSize*Singleton<BoardManager>.Instance.board.objectScale);
		seat = assignSeat;
		missAnimRunning = false;
		spawnAnimRunning = false;
		toFoundRunning = false;
	}

	public virtual void AssignGraphic(int numberObject, Sprite mySprite)
	{
		// The renderer is fetched here and the spawn animation starts at once, so assigning the
		// sprite is what makes the object grow into view.
		svgRenderer = GetComponent<SpriteRenderer> ();
		svgRenderer.sprite = mySprite;
		objectNumber = numberObject;

		CoroutineSpawn = SpawnAnim ();
		StartCoroutine (CoroutineSpawn);
	}

	public virtual void RecalculatePosition()
	{
		// Moves the parent, not this transform, to the seat's stored position while keeping the
		// current z.
		gameObject.transform.parent.position = new Vector3 (Singleton<BoardManager>.Instance.board.Seats [seat].pos.x, Singleton<BoardManager>.Instance.board.Seats [seat].pos.y, transform.position.z);
	}

	public virtual void RecalculateScale()
	{
		gameObject.transform.localScale = new Vector2 (Singleton<BoardManager>.Instance.board.objectScale, Singleton<BoardManager>.Instance.board.objectScale);
		// Re-fetches the collider if the lookup in Awake left it null.
		if (coll == null) {
			coll = transform.parent.GetComponent<BoxCollider2D> ();
		}
		// Unlike Initialize, the size comes straight from the board's objectSizeCollider rather
		// than pixel size times scale.
		coll.size = new Vector2 (Singleton<BoardManager>.Instance.board.objectSizeCollider, Singleton<BoardManager>.Instance.board.objectSizeCollider);
	}

	public virtual void StartToFound()
	{
		CoroutineToFound = ToFoundAnim();
		StartCoroutine(CoroutineToFound);
	}

	public virtual IEnumerator SpawnAnim()
	{
		spawnAnimRunning = true;
		float elapsedTime = 0f;
		float originalScale = 1f;
        // Grows the parent linearly from 0 to 1 over spawnTime; with 0.3 s and 0.1 s frames the
        // scale goes 0.33, 0.67, 1.
        while (elapsedTime < spawnTime)
        {
            elapsedTime += Time.deltaTime;
            float newScale = originalScale * (Mathf.Clamp01(elapsedTime / spawnTime));
            transform.parent.localScale = new Vector3(newScale, newScale, transform.parent.localScale.z);
            yield return null;
        }
        // Sets exactly 1 after the loop whatever the frame timing was.
        transform.parent.localScale = new Vector3(originalScale, originalScale, transform.parent.localScale.z);
        spawnAnimRunning = false;
	}

    public virtual IEnumerator MissAnim()
    {
		missAnimRunning = true;
        float elapsedTime = 0f;
        float originalScale = 1f;
        float newScale;
        while (elapsedTime < missTime)
        {
            elapsedTime += Time.deltaTime;
            // First phase goes from 0.8 up to 1.0, so the parent drops to about 0.8 on the first
            // frame and grows back; each phase lasts missTime, 0.15 s.
            newScale = originalScale * (Mathf.Clamp01(elapsedTime/missTime)*0.2f + 0.8f);
            transform.parent.localScale = new Vector3(newScale, newScale, transform.parent.localScale.z);
            yield return null;
        }
        elapsedTime = 0f;
        while (elapsedTime < missTime)
        {
            elapsedTime += Time.deltaTime;
            // Second phase runs back down from 1.0 to 0.8 before the final line restores full
            // scale, so the whole pulse takes about 0.3 s.
            newScale = originalScale * ((Mathf.Clamp01((missTime - elapsedTime) /missTime)) * 0.2f + 0.8f);
            transform.parent.localScale = new Vector3(newScale, newScale, transform.parent.localScale.z);
            yield return null;
        }
        transform.parent.localScale = new Vector3(originalScale, originalScale, transform.parent.localScale.z);
		missAnimRunning = false;
    }

	protected virtual IEnumerator ToFoundAnim()
	{
		toFoundRunning = true;
		float elapsedTime = 0f;
		Vector3 originalRotation = transform.localEulerAngles;
		int loops = 4;
		// Each quarter-swing gets toFoundTime / 4 = 0.1 s; each loop has four quarter-swings and
		// there are four loops, so the wiggle lasts about 1.6 s.
		float eachTime = toFoundTime / loops;
		float newAngle = 0f;
		for(int i = 0 ; i < loops;i++)
		{
			elapsedTime = 0;
			while (elapsedTime < eachTime)
			{
				elapsedTime += Time.deltaTime;
				// Across the four phases z swings 0 to +20 degrees, back to 0, to -20, and back; x
				// and y keep the starting values.
				newAngle = Mathf.Clamp01 (elapsedTime / eachTime) * toFoundAngle;      
				transform.rotation = Quaternion.Euler (new Vector3 (originalRotation.x, originalRotation.y, newAngle));
				yield return null;
			}
			elapsedTime = 0;
			while (elapsedTime < eachTime)
			{
				elapsedTime += Time.deltaTime;
				newAngle = Mathf.Clamp01 ((eachTime - elapsedTime) / eachTime) * toFoundAngle;      
				transform.rotation = Quaternion.Euler (new Vector3 (originalRotation.x, originalRotation.y, newAngle));
				yield return null;
			}
			elapsedTime = 0;
			while (elapsedTime < eachTime)
			{
				elapsedTime += Time.deltaTime;
				newAngle = Mathf.Clamp01 (elapsedTime / eachTime) * -toFoundAngle;      
				transform.rotation = Quaternion.Euler (new Vector3 (originalRotation.x, originalRotation.y, newAngle));
				yield return null;
			}
			elapsedTime = 0;
			while (elapsedTime < eachTime)
			{
				elapsedTime += Time.deltaTime;
				newAngle = Mathf.Clamp01 ((eachTime - elapsedTime) / eachTime) * -toFoundAngle;      
				transform.rotation = Quaternion.Euler (new Vector3 (originalRotation.x, originalRotation.y, newAngle));
				yield return null;
			}
		}
		// Puts back the starting angles once all loops finish.
		transform.rotation = Quaternion.Euler(originalRotation);
		toFoundRunning = false;
	}
}
