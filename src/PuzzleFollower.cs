/*
 * Each frame, this places the object at the main camera's view centre, raised by half the grid's
 * height; it does nothing when there is no main camera.
 */
using UnityEngine;

public class PuzzleFollower : MonoBehaviour
{
    [Header("Grid Settings")]
    public int gridSizeX = 5;
    public int gridSizeY = 5;
    public float cellSize = 0.25f;

    void Update()
    {
        if (Camera.main == null)
            return;

        Vector3 cameraCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10f));

        // Вычисляем половину высоты ВСЕЙ сетки, а не одной клетки
        float totalHeight = gridSizeY * cellSize;
        Vector3 targetOffset = new Vector3(0f, -totalHeight / 2f, 0f);

        // Subtracting the negative offset raises the object: the default 5 × 0.25 = 1.25 puts it
        // 0.625 above centre.
        transform.position = cameraCenter - targetOffset;
    }

}
