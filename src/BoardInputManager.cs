using UnityEngine;

/// <summary>
/// Turns a tap on the board into a found or a missed piece. BoardManager and RankGame switch it
/// off with enabled, and the game over with boardActive.
/// </summary>
public class BoardInputManager : MonoBehaviour
{
    [SerializeField]
    Camera boardCamera;

    public bool boardActive = true;

    void Update()
    {
        if (boardActive && Input.GetMouseButtonDown(0))
        {
            // The collider sits on the piece's parent, and the BoardObject on its child.
            Collider2D hit = Physics2D.OverlapPoint(boardCamera.ScreenToWorldPoint(Input.mousePosition));
            if (hit != null)
            {
                BoardObject tapped = hit.transform.GetChild(0).GetComponent<BoardObject>();
                if (tapped.CheckForMatch())
                {
                    tapped.ObjectTerminate();
                }
                else
                {
                    tapped.Miss();
                }
            }
        }
    }
}
