using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class SolitaireTests : GameTest
{
    // Enters as the room computer's >LoadSolitaire does.
    static SolitaireGame Deal()
    {
        // Lets Q bring the player back at SpawnFromSolitaire.
        SpawnManager.Instance.spawnPointID = "fromSolitaire";
        Load(Scenes.Solitaire);
        return UnityEngine.Object.FindObjectOfType<SolitaireGame>();
    }

    static void Press(string keys)
    {
        foreach (char c in keys) Engine.Tap(Enum.Parse<Key>(c.ToString()));
    }

    static CardChars[] Cards(Transform pile) => pile.Cast<Transform>().Select(t => t.GetComponent<CardChars>()).ToArray();
    static CardChars Top(Transform pile) => Cards(pile).Last();
    static CardChars[] AllCards => UnityEngine.Object.FindObjectsOfType<CardChars>();

    static void AssertDealt(SolitaireGame game)
    {
        for (int i = 0; i < 7; i++)
        {
            var pile = Cards(game.tableauPiles[i]);
            Assert.Equal(i + 1, pile.Length);
            // In pile i, only the last card, at index i, is face up.
            Assert.Equal(new[] { i }, pile.Select((c, j) => c.isFaceUp ? j : -1).Where(j => j >= 0));
        }
        // 52 cards minus 28 in the tableau leaves 24 in the stock.
        Assert.Equal(24, game.stockPile.childCount);
        Assert.DoesNotContain(Cards(game.stockPile), c => c.isFaceUp);
        // 52 distinct suit and value pairs means no card is dealt twice.
        Assert.Equal(52, AllCards.Select(c => (c.suit, c.value)).Distinct().Count());
    }

    [Fact]
    public void DealsAShuffledKlondikeLayout()
    {
        var game = Deal();
        AssertDealt(game);
        Assert.Equal(52, AllCards.Length);
        // Fronts are ordered by suit, then value 1 to 13; suit 2 with value 1 uses index 2 * 13 +
        // 1 - 1 = 26.
        Assert.All(AllCards, c => Assert.Same(c.isFaceUp ? game.cardFronts[(int)c.suit * 13 + c.value - 1] : game.cardBack,
            c.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void KeysDrawAndMoveCardsByKlondikeRules()
    {
        var game = Deal();
        var t = game.tableauPiles;
        var foundation = GameObject.Find("Foundations").transform.GetChild(0);
        var first = Top(game.stockPile);
        Press("E");
        Assert.Same(first, Top(game.wastePile));
        Assert.True(first.isFaceUp);
        // 23 taps empty the stock; the 24th turns the waste back face down, with the first card on
        // top again.
        Press(new string('E', 24));
        Assert.Equal(24, game.stockPile.childCount);
        Assert.Same(first, Top(game.stockPile));
        Assert.False(first.isFaceUp);

        // Overwriting the tops gives known cards for the moves below.
        Top(t[0]).SetCard(CardSuit.Hearts, 1);
        Top(t[1]).SetCard(CardSuit.Clubs, 6);
        Top(t[2]).SetCard(CardSuit.Hearts, 7);
        Top(t[3]).SetCard(CardSuit.Spades, 8);
        Top(t[4]).SetCard(CardSuit.Diamonds, 8);
        var ace = Top(t[0]);
        // Six steps right from the stock reach the first tableau pile; four steps left from there
        // reach the first foundation.
        Press("DDDDDDE");
        Assert.True(ace.isInHand);
        // A held card sorts above everything else on the table.
        Assert.True(ace.GetComponent<SpriteRenderer>().sortingOrder > 9000);
        Press("AAAAE");
        Assert.Same(foundation, ace.transform.parent);
        Assert.False(ace.isInHand);

        var six = Top(t[1]);
        var below = Cards(t[1])[0];
        // A black 6 goes onto a red 7, and the card it leaves behind turns face up.
        Press("DDDDDEDE");
        Assert.Same(t[2], six.transform.parent);
        Assert.True(below.isFaceUp);
        Assert.NotSame(game.cardBack, below.GetComponent<SpriteRenderer>().sprite);

        var seven = Cards(t[2])[2];
        // W grows the grab to the 7 and the 6 together. A red 7 onto a red 8 is refused and the
        // run stays put; a black 8 takes it.
        Press("WEDDE");
        Assert.Equal(new[] { seven, six }, Cards(t[2]).Skip(2));
        Press("AAWEDE");
        Assert.Equal(new[] { seven, six }, Cards(t[3]).Skip(4));
        Assert.True(Top(t[2]).isFaceUp);
    }

    [Fact]
    public void LastCardOnTheFoundationsWinsAndQReturnsToTheRoom()
    {
        var game = Deal();
        var foundations = GameObject.Find("Foundations").transform;
        foreach (var c in AllCards.OrderBy(c => c.value))
            c.transform.SetParent(c.value == 13 && c.suit == CardSuit.Spades ? game.stockPile : foundations.GetChild((int)c.suit));
        var king = Top(game.stockPile);
        // Q while holding a card puts it back on the waste rather than leaving the game.
        Press("EDEQ");
        Assert.Same(game.wastePile, king.transform.parent);
        Assert.False(game.winScreen.activeSelf);
        Press("EDDDDE");
        Assert.True(game.winScreen.activeSelf);

        Press("Q");
        Engine.Run(1.2f);
        Assert.Equal(Scenes.Room, ActiveScene);
        Assert.True(GameObject.Find("SpawnFromSolitaire").transform.position == Player.transform.position);
    }

    [Fact]
    public void RDealsAFreshLayoutWithTheCursorOnTheStock()
    {
        var game = Deal();
        var old = AllCards;
        Press("EDDDDDDE");
        // R mid-hold destroys every old card and deals again with an empty waste.
        Press("R");
        Assert.All(old, c => Assert.True(c == null));
        Assert.Equal(52, AllCards.Length);
        Assert.Equal(0, game.wastePile.childCount);
        AssertDealt(game);
        Press("E");
        Assert.Equal(1, game.wastePile.childCount);
    }
}
