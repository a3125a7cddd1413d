using UnityEngine;

/// <summary>
/// One cell of the board: its position from the screen centre, its state and the piece on it.
/// </summary>
public struct BoardSeat
{
    public Vector2 pos;
    public bool used;
    public bool special;
    public bool transition;
    public BoardObject obj;
}
