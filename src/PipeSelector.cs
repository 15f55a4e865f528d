/*
 * Moves a selector over a grid of pipe pieces and checks whether the pipes form a path from the
 * start piece to the end piece. Awake centres the grid origin from the grid size, and Start
 * indexes every PipeData in the scene by its world position snapped to cellSize. Update moves the
 * selector with WASD or the arrow keys and rotates the pipe under it with E. Win checks run a
 * depth-first search from the start pipe, stepping only between neighbours whose openings face
 * each other. HasWon returns that result to the puzzle managers, while CheckWin only logs it.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;

public class PipeSelector : MonoBehaviour
{
    /// <summary>
    /// x is the column and y the row, with row 0 at the top, so rows increase downward.
    /// </summary>
    public Vector2Int gridPos = new Vector2Int(0, 0);
    public float cellSize = 0.25f;
    public Vector2 gridOrigin;
    
    public AudioSource Rotate;
    public AudioSource Selector;

    private PipeData[] allPipes;
    /// <summary>
    /// Keys are world positions rounded to multiples of cellSize, so every lookup must use the same
    /// rounding.
    /// </summary>
    private Dictionary<Vector2, PipeData> pipeMap = new Dictionary<Vector2, PipeData>();

    public int gridSizeX = 5;
    public int gridSizeY = 5;

    void Start()
    {
        allPipes = FindObjectsOfType<PipeData>();

        // Заполняем словарь по координатам
        foreach (PipeData pipe in allPipes)
        {
            // Example with cellSize 0.25: a pipe at x 0.26 gives Round(1.04) = 1, so its key x is
            // 0.25.
            Vector2 pos = new Vector2(
                Mathf.Round(pipe.transform.position.x / cellSize) * cellSize,
                Mathf.Round(pipe.transform.position.y / cellSize) * cellSize
            );
            // If two pipes round to the same cell, only the first one found is indexed.
            if (!pipeMap.ContainsKey(pos))
                pipeMap.Add(pos, pipe);
        }

        // позиция селектора в левом верхнем углу
        gridPos = new Vector2Int(0, 0);
        UpdatePosition();
    }

    /// <summary>
    /// Runs before Start, so gridOrigin is ready for the first UpdatePosition. With 5x5 cells of
    /// 0.25 the grid is 1.25 wide and 1.25 tall, giving an origin of (-0.625 + 0.125, 0.625 -
    /// 0.625) = (-0.5, 0).
    /// </summary>
    void Awake()
    {
        float gridWidth = gridSizeX * cellSize;
        float gridHeight = gridSizeY * cellSize;

        gridOrigin = new Vector2(
            -gridWidth / 2f + 0.5f * cellSize,
             gridHeight / 2f - 2.5f * cellSize
        );
    }

    void Update()
    {
        Vector2Int previousPos = gridPos;
        
        if (Keyboard.current.wKey.wasPressedThisFrame || Keyboard.current.upArrowKey.wasPressedThisFrame)
            gridPos.y = Mathf.Max(0, gridPos.y - 1);

        if (Keyboard.current.sKey.wasPressedThisFrame || Keyboard.current.downArrowKey.wasPressedThisFrame)
            gridPos.y = Mathf.Min(gridSizeY - 1, gridPos.y + 1);

        if (Keyboard.current.aKey.wasPressedThisFrame || Keyboard.current.leftArrowKey.wasPressedThisFrame)
            gridPos.x = Mathf.Max(0, gridPos.x - 1);

        if (Keyboard.current.dKey.wasPressedThisFrame || Keyboard.current.rightArrowKey.wasPressedThisFrame)
            gridPos.x = Mathf.Min(gridSizeX - 1, gridPos.x + 1);

        // The selector sounds only when the cursor moves.
        if (gridPos != previousPos)
            Selector.Play();

        UpdatePosition();

        if (Keyboard.current.eKey.wasPressedThisFrame)
        {
            
            Rotate.Play();
            // The pipe to rotate is found by an object name built from column and row, not through
            // pipeMap.
            GameObject target = GameObject.Find($"Pipe{gridPos.x}_{gridPos.y}");
            if (target != null)
            {
                PipeData pipe = target.GetComponent<PipeData>();
                // Start and end pieces are fixed and never rotate.
                if (pipe != null && !pipe.isStart && !pipe.isEnd)
                    pipe.Rotate();
            }

            CheckWin();
        }
    }

    void UpdatePosition()
    {
        // The row is subtracted from the origin's y because rows grow downward; with the example
        // origin, cell (2,1) sits at (0, -0.25).
        Vector3 localPos = new Vector3(
            gridOrigin.x + gridPos.x * cellSize,
            gridOrigin.y - gridPos.y * cellSize,
            0f
        );
        transform.localPosition = localPos;
    }

    void CheckWin()
    {
        PipeData startPipe = null;
        foreach (PipeData pipe in allPipes)
        {
            if (pipe.isStart)
            {
                startPipe = pipe;
                break;
            }
        }

        if (startPipe == null)
        {
            Debug.Log("Нет стартовой трубы! Отметь isStart у начальной трубы!");
            return;
        }

        HashSet<PipeData> visited = new HashSet<PipeData>();
        if (Traverse(startPipe, null, visited))
        {
            Debug.Log("Путь соединен! 🎉 Вы победили!");
        }
        else
        {
            Debug.Log("Путь пока не соединен.");
        }
    }

    bool Traverse(PipeData currentPipe, PipeData fromPipe, HashSet<PipeData> visited)
    {
        // The visited set stops loops in the pipe graph, so each piece is explored at most once
        // per search.
        if (visited.Contains(currentPipe))
            return false;

        visited.Add(currentPipe);

        // Reaching any end piece counts as a win, whatever openings it has beyond the side it was
        // entered from.
        if (currentPipe.isEnd)
            return true;

        Vector2 pos = new Vector2(
            Mathf.Round(currentPipe.transform.position.x / cellSize) * cellSize,
            Mathf.Round(currentPipe.transform.position.y / cellSize) * cellSize
        );

        // Проверка входов
        if (currentPipe.up)
        {
            PipeData next = FindPipeAt(pos + new Vector2(0, cellSize));
            // A step needs both sides open: this pipe's up side and the neighbour's down side; the
            // other three directions follow the same pairing.
            if (next != null && next.down && next != fromPipe && Traverse(next, currentPipe, visited))
                return true;
        }

        if (currentPipe.down)
        {
            PipeData next = FindPipeAt(pos + new Vector2(0, -cellSize));
            if (next != null && next.up && next != fromPipe && Traverse(next, currentPipe, visited))
                return true;
        }

        if (currentPipe.left)
        {
            PipeData next = FindPipeAt(pos + new Vector2(-cellSize, 0));
            if (next != null && next.right && next != fromPipe && Traverse(next, currentPipe, visited))
                return true;
        }

        if (currentPipe.right)
        {
            PipeData next = FindPipeAt(pos + new Vector2(cellSize, 0));
            if (next != null && next.left && next != fromPipe && Traverse(next, currentPipe, visited))
                return true;
        }

        return false;
    }

    private PipeData FindPipeAt(Vector2 position)
    {
        // Re-snapping the summed position removes floating-point drift so it matches the keys
        // built in Start.
        Vector2 roundedPos = new Vector2(
            Mathf.Round(position.x / cellSize) * cellSize,
            Mathf.Round(position.y / cellSize) * cellSize
        );

        if (pipeMap.TryGetValue(roundedPos, out PipeData pipe))
            return pipe;

        return null;
    }

    /// <summary>
    /// Runs the same search as CheckWin but returns the result. It builds a fresh visited set on
    /// every call, including the per-frame calls from the puzzle managers.
    /// </summary>
    public bool HasWon()
    {
        PipeData startPipe = null;

        foreach (PipeData pipe in allPipes)
        {
            if (pipe.isStart)
            {
                startPipe = pipe;
                break;
            }
        }

        if (startPipe == null)
        {
            Debug.Log("No start pipe!");
            return false;
        }

        HashSet<PipeData> visited = new HashSet<PipeData>();
        return Traverse(startPipe, null, visited);
    }
}
