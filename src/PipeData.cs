using UnityEngine;

public class PipeData : MonoBehaviour
{
    /// <summary>
    /// Open sides of the pipe; isStart and isEnd mark the pipes the connection check runs between.
    /// </summary>
    public bool up, down, left, right;
    public bool isStart, isEnd;

    // метод вращения
    public void Rotate()
    {
        // Openings turn clockwise with the sprite: left becomes up, down becomes left, right
        // becomes down, up becomes right.
        bool tempUp = up;
        up = left;
        left = down;
        down = right;
        right = tempUp;

        // вращаем спрайт на 90° по часовой
        transform.Rotate(0, 0, -90);
    }
}
