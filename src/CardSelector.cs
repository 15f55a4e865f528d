/*
 * Lets the solitaire be played from the keyboard. Start gathers the thirteen piles into one list
 * whose index decides each pile's rules, and Update reads the keys every frame. A/D or the arrows
 * move the cursor between piles, W/S set how deep into a tableau's face-up run it reaches, and E
 * draws from the stock, picks up or drops. Cards in the hand are parented to the selector, so they
 * move with the cursor. Place is the one step that puts a card on a pile, setting its position and
 * draw order. Q returns the hand to the pile it came from, or leaves when the hand is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Keyboard play for the solitaire. The cursor goes over stock, waste, the four foundations and
/// the seven tableau piles; E takes cards into the hand and lays them by Klondike's rules.
/// </summary>
public class CardSelector : MonoBehaviour
{
    public string returnSceneName = "Scene_0_Main_Computer";
    /// <summary>
    /// The vertical step between cards, both in a tableau fan and in the hand.
    /// </summary>
    public float cardOffset = 0.05f;

    private SolitaireGame game;
    // 0 stock, 1 waste, 2-5 foundations, 6-12 tableau.
    private List<Transform> piles = new List<Transform>();
    /// <summary>
    /// An index into piles, kept between 0 and 12 by MoveCursor.
    /// </summary>
    private int selectedPile;
    /// <summary>
    /// How many cards below the top the cursor reaches; 0 means the top card only.
    /// </summary>
    private int depth;
    private List<CardChars> hand = new List<CardChars>();
    /// <summary>
    /// The pile the hand was taken from, where Q or a rejected drop puts it back.
    /// </summary>
    private Transform handOrigin;

    void Start()
    {
        game = FindObjectOfType<SolitaireGame>();
        piles.Add(game.stockPile);
        piles.Add(game.wastePile);
        foreach (Transform foundation in GameObject.Find("Foundations").transform)
            piles.Add(foundation);
        piles.AddRange(game.tableauPiles);
        UpdatePosition();
    }

    void Update()
    {
        Keyboard keyboard = Keyboard.current;

        if (keyboard.aKey.wasPressedThisFrame || keyboard.leftArrowKey.wasPressedThisFrame)
            MoveCursor(-1);
        if (keyboard.dKey.wasPressedThisFrame || keyboard.rightArrowKey.wasPressedThisFrame)
            MoveCursor(1);

        // W takes one more face-up card of a tableau pile, S one fewer.
        int maxDepth = selectedPile >= 6 ? FaceUpCount(piles[selectedPile]) - 1 : 0;
        // maxDepth is one less than the face-up run of the tableau, and 0 on other piles. With 3
        // face-up cards, W stops at depth 2; on an empty tableau maxDepth is -1, and Max keeps
        // depth at 0.
        if (keyboard.wKey.wasPressedThisFrame || keyboard.upArrowKey.wasPressedThisFrame)
            depth = Mathf.Max(0, Mathf.Min(depth + 1, maxDepth));
        if (keyboard.sKey.wasPressedThisFrame || keyboard.downArrowKey.wasPressedThisFrame)
            depth = Mathf.Max(0, depth - 1);

        if (keyboard.eKey.wasPressedThisFrame)
        {
            // A held hand comes first, so E over the stock with cards in hand drops them, which
            // CanPlace refuses, and they go back.
            if (hand.Count > 0)
                Drop();
            else if (selectedPile == 0)
                DrawFromStock();
            else
                PickUp();
        }

        if (keyboard.rKey.wasPressedThisFrame)
            game.RestartGame();

        if (keyboard.qKey.wasPressedThisFrame)
        {
            if (hand.Count > 0)
                PutDown(handOrigin);
            else
                ScreenFader.Instance.FadeAndLoadScene(returnSceneName);
        }

        UpdatePosition();
    }

    public void ResetSelector()
    {
        foreach (CardChars card in hand)
            Destroy(card.gameObject);
        hand.Clear();
        selectedPile = 0;
        depth = 0;
        UpdatePosition();
    }

    void MoveCursor(int step)
    {
        // The cursor clamps instead of wrapping: pressing right on pile 12 stays there. Depth
        // resets because the new pile's face-up run can differ.
        selectedPile = Mathf.Max(0, Mathf.Min(selectedPile + step, piles.Count - 1));
        depth = 0;
    }

    void DrawFromStock()
    {
        Transform stock = piles[0];
        Transform waste = piles[1];

        if (stock.childCount > 0)
        {
            CardChars card = Top(stock);
            card.Flip(true);
            Place(card, waste);
        }
        else
        {
            // The waste turns over as a whole, so its first card is on top of the stock again.
            for (int i = waste.childCount - 1; i >= 0; i--)
            {
                // Going from the top down onto the stock reverses the order: a waste of A, B, C
                // with C on top becomes a stock with A on top.
                CardChars card = waste.GetChild(i).GetComponent<CardChars>();
                card.Flip(false);
                Place(card, stock);
            }
        }
    }

    void PickUp()
    {
        Transform pile = piles[selectedPile];
        // The whole run taken must be face up. An empty pile has a face-up count of 0, so nothing
        // is picked up.
        int count = depth + 1;
        if (FaceUpCount(pile) < count)
            return;

        handOrigin = pile;
        // The cards are collected before any is reparented, because SetParent removes children
        // from the pile and would shift the indices.
        for (int i = pile.childCount - count; i < pile.childCount; i++)
            hand.Add(pile.GetChild(i).GetComponent<CardChars>());

        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].isInHand = true;
            hand[i].transform.SetParent(transform);
            hand[i].transform.localPosition = new Vector3(0f, -(i + 1) * cardOffset, 0f);
        }
    }

    void Drop()
    {
        Transform target = piles[selectedPile];
        // Dropping on the pile the cards came from, or anywhere they may not go, puts them back
        // unchanged.
        if (target == handOrigin || !CanPlace(hand[0], target))
        {
            PutDown(handOrigin);
            return;
        }

        // The origin is kept so that its new top card can be turned up once the hand has left it.
        Transform origin = handOrigin;
        PutDown(target);

        // The card left on top of a tableau pile turns face up.
        if (origin.childCount > 0)
            Top(origin).Flip(true);

        // Only the foundations are counted, so the win shows when they hold all 52 cards between
        // them.
        int onFoundations = 0;
        for (int i = 2; i < 6; i++)
            onFoundations += piles[i].childCount;
        if (onFoundations == 52)
            game.winScreen.SetActive(true);
    }

    bool CanPlace(CardChars card, Transform pile)
    {
        int index = piles.IndexOf(pile);
        CardChars top = pile.childCount > 0 ? Top(pile) : null;

        // A foundation takes a single card: an ace when empty, otherwise the same suit one higher,
        // such as the 4 of hearts on the 3 of hearts.
        if (index >= 2 && index < 6)
            return hand.Count == 1 && (top == null ? card.value == 1 : card.suit == top.suit && card.value == top.value + 1);

        // A tableau takes a king when empty, otherwise the opposite colour one lower onto a
        // face-up card, such as a black 9 on a red 10.
        if (index >= 6)
            return top == null ? card.value == 13 : top.isFaceUp && IsRed(top) != IsRed(card) && card.value == top.value - 1;

        // The stock and the waste never take a dropped card.
        return false;
    }

    void PutDown(Transform pile)
    {
        foreach (CardChars card in hand)
        {
            card.isInHand = false;
            Place(card, pile);
        }
        hand.Clear();
        depth = 0;
    }

    void Place(CardChars card, Transform pile)
    {
        // Tableau cards fan downward; CardDynamicSorting leaves the other piles' order as set here.
        bool tableau = piles.IndexOf(pile) >= 6;
        card.transform.SetParent(pile);
        // childCount is read after SetParent, so it already includes the card. The third tableau
        // card sits at y -0.1, and sortingOrder 3 draws it over the two below.
        card.transform.localPosition = new Vector3(0f, tableau ? -(pile.childCount - 1) * cardOffset : 0f, 0f);
        card.GetComponent<SpriteRenderer>().sortingOrder = pile.childCount;
    }

    void UpdatePosition()
    {
        Transform pile = piles[selectedPile];
        // Index of the card the cursor points at. With 5 cards and depth 2 it is card 2, at y -0.1
        // on a tableau; on an empty pile it clamps to 0.
        int index = Mathf.Max(0, pile.childCount - 1 - depth);
        transform.position = pile.position + new Vector3(0f, selectedPile >= 6 ? -index * cardOffset : 0f, 0f);
    }

    int FaceUpCount(Transform pile)
    {
        int count = 0;
        // Counts from the top down and stops at the first face-down card.
        for (int i = pile.childCount - 1; i >= 0 && pile.GetChild(i).GetComponent<CardChars>().isFaceUp; i--)
            count++;
        return count;
    }

    CardChars Top(Transform pile)
    {
        // Expects a non-empty pile; callers check childCount first.
        return pile.GetChild(pile.childCount - 1).GetComponent<CardChars>();
    }

    bool IsRed(CardChars card)
    {
        return card.suit == CardSuit.Hearts || card.suit == CardSuit.Diamonds;
    }
}
