using UnityEngine;

public class DifficultSelector : MonoBehaviour
{
    /// <summary>
    /// Called by the difficulty buttons and by MainUI with the stored "gameMode".
    /// </summary>
    public void InitialSetGame(int gameMode)
    {
        GameGeneralManager.gameGeneralManager.selectedGameType = (GameType)gameMode;
    }
}
