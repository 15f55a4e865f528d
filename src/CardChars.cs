using UnityEngine;

/// <summary>
/// One card: its suit and value (1 ace to 13 king), which side shows, and whether it is in hand.
/// </summary>
public class CardChars : MonoBehaviour
{
    public CardSuit suit;
    public int value;
    public bool isFaceUp;
    public bool isInHand;

    private Sprite frontSprite;
    private Sprite backSprite;

    public void SetCard(Sprite front, Sprite back, bool faceUp)
    {
        frontSprite = front;
        backSprite = back;
        Flip(faceUp);
    }

    public void SetCard(CardSuit suit, int value)
    {
        this.suit = suit;
        this.value = value;
    }

    public void Flip(bool faceUp)
    {
        isFaceUp = faceUp;
        GetComponent<SpriteRenderer>().sprite = faceUp ? frontSprite : backSprite;
    }
}
