/*
 * Deals a solitaire layout from 52 card indices. GenerateDeck fills the indices 0–51, ShuffleDeck
 * permutes them in place, and DealCards reads them in that order. It builds seven tableau piles of
 * 1 to 7 cards, with only each pile's top card face up, then puts the remaining cards face down in
 * the stock. Each index chooses the front sprite and gives the suit as index/13 and the value as
 * index%13+1. RestartGame destroys the cards under the tableau, foundation, stock and waste
 * objects, runs the same three steps again, and resets a CardSelector if one exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SolitaireGame : MonoBehaviour
{
    public Transform stockPile;
    public Transform wastePile;
    public Transform[] tableauPiles;
    public GameObject cardPrefab;
    /// <summary>
    /// Indexed directly by deck index, so it needs at least 52 sprites, ordered so that index/13 is
    /// the suit and index%13 is the rank.
    /// </summary>
    public Sprite[] cardFronts;
    public Sprite cardBack;

    public GameObject winScreen;

    /// <summary>
    /// Deal order of the 52 card indices; rebuilt from scratch by GenerateDeck on every deal.
    /// </summary>
    private List<int> deckIndices = new List<int>(); // Храним индексы карт

    void Start()
    {
        GenerateDeck();  // Генерируем индексы карт
        ShuffleDeck();
        DealCards();
    }

    void GenerateDeck()
    {
        // Cleared first, so a restart does not append a second set of 52 indices.
        deckIndices.Clear();
        for (int i = 0; i < 52; i++)
        {
            deckIndices.Add(i); // Заполняем список 52 индексами колод
        }
    }

    void ShuffleDeck()
    {
        // Fisher–Yates shuffle: the integer Random.Range excludes its upper bound, so position i
        // swaps with a random slot from i to the end, which may be i itself.
        for (int i = 0; i < deckIndices.Count; i++)
        {
            int temp = deckIndices[i];
            int randomIndex = Random.Range(i, deckIndices.Count);
            deckIndices[i] = deckIndices[randomIndex];
            deckIndices[randomIndex] = temp;
        }
    }

    void DealCards()
    {
        int index = 0;
        // Pile i takes i+1 cards, so 1+2+…+7 = 28 cards are used and index ends at 28.
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j <= i; j++)
            {
                int deckIndex = deckIndices[index++]; // Берём карту из заранее перемешанного списка

                // Only the last card placed in each pile, the top one, is face up.
                bool faceUp = (j == i);
                GameObject card = Instantiate(cardPrefab, tableauPiles[i]);
                CardChars cardScript = card.GetComponent<CardChars>();

                // Two SetCard overloads: the first gets the sprites and the facing, the second the
                // rank and suit derived from the same index.
                cardScript.SetCard(cardFronts[deckIndex], cardBack, faceUp);
                // For example, deckIndex 27 gives value 27%13+1 = 2 and suit (CardSuit)2, the
                // third enum member.
                int value = deckIndex % 13 + 1;
                CardSuit suit = (CardSuit)(deckIndex / 13);
                cardScript.SetCard(suit, value);
                cardScript.isFaceUp = faceUp;
                // Each deeper card sits 0.05 units lower, so the pile fans downward.
                card.transform.localPosition = new Vector3(0, -j * 0.05f, 0);
            }
        }

        // The remaining 24 cards go to the stock, all face down and stacked at the pile origin.
        while (index < deckIndices.Count)
        {
            int deckIndex = deckIndices[index++];
            GameObject card = Instantiate(cardPrefab, stockPile);
            CardChars cardScript = card.GetComponent<CardChars>();
            cardScript.SetCard(cardFronts[deckIndex], cardBack, false);
            int value = deckIndex % 13 + 1;
            CardSuit suit = (CardSuit)(deckIndex / 13);
            cardScript.SetCard(suit, value);
            cardScript.isFaceUp = false;
            card.transform.localPosition = Vector3.zero;
        }
    }


    public void RestartGame()
    {
        // Очищаем Tableau
        foreach (Transform t in tableauPiles)
        {
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                Destroy(t.GetChild(i).gameObject);
            }
        }

        // Очищаем Foundations
        GameObject foundations = GameObject.Find("Foundations");
        // With no object named "Foundations" in the scene, this step is skipped; otherwise only
        // the cards inside each foundation pile are destroyed, not the piles themselves.
        if (foundations != null)
        {
            foreach (Transform child in foundations.transform)
            {
                for (int i = child.childCount - 1; i >= 0; i--)
                {
                    Destroy(child.GetChild(i).gameObject);
                }
            }
        }

        // Очищаем сток и сброс
        Transform stock = GameObject.Find("StockAndWaste/StockPile")?.transform;
        Transform waste = GameObject.Find("StockAndWaste/WastePile")?.transform;

        if (stock != null)
        {
            for (int i = stock.childCount - 1; i >= 0; i--)
            {
                Destroy(stock.GetChild(i).gameObject);
            }
        }

        if (waste != null)
        {
            for (int i = waste.childCount - 1; i >= 0; i--)
            {
                Destroy(waste.GetChild(i).gameObject);
            }
        }

        // Перераздаём
        GenerateDeck();
        ShuffleDeck();
        DealCards();

        // Сбросим выделение
        CardSelector selector = FindObjectOfType<CardSelector>();
        if (selector != null)
        {
            selector.ResetSelector();
        }

        Debug.Log("Game restarted.");
    }

}
