/*
 * Lays out a grid of board seats in pixel coordinates centred on the screen, and picks free seats
 * at random. CreateBoard must run before AssignBoardPositions, which writes every seat's pos and
 * sets objectSize, objectScale and objectSizeCollider. It sizes the grid from the screen size, the
 * panelGame anchor and BoardManager's svgObjectsPxFileSize. CheckForRandomPosition and
 * CheckNumberOfAvailableSeats count a seat as free only when neither used nor transition is set.
 */
using UnityEngine;

public class Board : MonoBehaviour
{
    public BoardSeat[] Seats;
    public int objectSizeCollider;
    int objectSizeAssign;

    const float paddingBorderProportion = 0.025f;
    const float paddingBetweenObjectsProportion = 0.025f;
    public float objectScale { get; private set; }
    public int objectSize
    {
        get { return objectSizeAssign; }
    }
    public void CreateBoard(int cols, int rows)
    {
        Seats = new BoardSeat[cols * rows];
    }

    public void AssignBoardPositions(int cols, int rows, int screenHeight, int screenWidth, bool portrait)
    {
        // Only the share of screen height given by panelGame's anchorMin.y holds the board, e.g.
        // 1920 * 0.8 = 1536 pixels.
        int heightDisplayed = (int)(screenHeight * GameObject.Find("panelGame").GetComponent<RectTransform>().anchorMin.y);
        
        int widthDisplayed = screenWidth;
        int paddingBorder = CalculatePaddingBorder(widthDisplayed, heightDisplayed);
        int gridSize = CalculateGridSize(widthDisplayed, heightDisplayed, cols, rows, paddingBorder);
        int paddingBetweenObjects = 0;
        // With zero padding between objects, each object fills its whole cell.
        objectSizeAssign = gridSize - (paddingBetweenObjects * 2);
        objectScale = (float)objectSizeAssign / Singleton<BoardManager>.Instance.svgObjectsPxFileSize;
        // This equals objectSizeAssign, give or take float rounding.
        objectSizeCollider = (int)(Singleton<BoardManager>.Instance.svgObjectsPxFileSize * objectScale);

        int position;
        // Gives the centre of column 0 relative to the screen centre. For example, width 1080,
        // padding 27 and four 256-pixel cells give -384, so the columns sit at -384, -128, 128 and
        // 384, symmetric about zero.
        int placeholderBoardWidth = paddingBorder + gridSize / 2 - ((screenWidth - widthDisplayed) / 2) - ((gridSize * cols + paddingBorder * 2 - screenWidth) / 2) - screenWidth / 2;
        int placeholderBoardHeight = paddingBorder + gridSize / 2 + ((screenHeight - heightDisplayed) / 2) - ((gridSize * rows + paddingBorder * 2 - screenHeight) / 2) - screenHeight / 2;
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < cols; x++)
            {
                // Portrait stores seats row by row; landscape stores them column by column with
                // rows reversed, e.g. rows 5, x 0, y 0 gives index 4.
                position = portrait == true ? (cols * y) + x : (rows * x) + rows - y - 1;
                
                Seats[position].pos.x = gridSize * x + placeholderBoardWidth;
                // Negated so that higher rows sit higher on screen and later rows go downward.
                Seats[position].pos.y = -(gridSize * y) - placeholderBoardHeight;
            }
        }
    }

    /// <summary>
    /// The border is 2.5% of the smaller dimension.
    /// </summary>
    int CalculatePaddingBorder(int width, int height)
    {
        if (height < width)
        {
            return (int)(height * paddingBorderProportion);
        }
        return (int)(width * paddingBorderProportion);
    }

    /// <summary>
    /// Takes the smaller of the cell width and height so square cells fit in both directions.
    /// </summary>
    int CalculateGridSize(int width, int height, int cols, int rows, int paddingBorder)
    {
        int gridWidth = ((width - (paddingBorder * 2)) / cols);
        int gridHeight = ((height - (paddingBorder * 2)) / rows);
        if (gridHeight <= gridWidth)
        {
            return gridHeight;
        }
        return gridWidth;
    }

    int AssignTransformPosition(int paddingBorder, int gridSize, int paddingBetweenObjects, int objectSize, int x, int screen)
    {
        // Centre of cell x along one axis, measured from the screen centre.
        return paddingBorder + gridSize * x + paddingBetweenObjects + (objectSize / 2) - (screen / 2);
    }

    public int CheckForRandomPosition(BoardSeat[] checkgameBoard)
    {
        int arrayLenght = checkgameBoard.Length;
        int selectRandom = -1;
        System.Collections.Generic.List<int> availableSeats = new System.Collections.Generic.List<int>();
        int[] random = new int[arrayLenght];
        // Builds a random permutation of all seat indices, then returns the first free seat in
        // that order, or -1 if none is free.
        for (int i = 0; i < arrayLenght; i++)
        {
            availableSeats.Add(i);
        }
        for (int i = 0; i < arrayLenght; i++)
        {
            int num = availableSeats[Random.Range(0, availableSeats.Count)];
            random[i] = num;
            availableSeats.Remove(num);
        }
        for (int i = 0; i < arrayLenght; i++)
        {
            if (checkgameBoard[random[i]].used == false && checkgameBoard[random[i]].transition == false)
            {
                selectRandom = random[i];
                break;
            }
        }
        return selectRandom;
    }

    public int CheckNumberOfAvailableSeats(BoardSeat[] checkNumberGameBoard)
    {
        int seatsNo = 0;
        for (int i = 0; i < checkNumberGameBoard.Length; i++)
        {
            if (checkNumberGameBoard[i].used == false && checkNumberGameBoard[i].transition == false)
            {
                seatsNo++;
            }
        }
        return seatsNo;
    }
}
