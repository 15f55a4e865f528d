/// <summary>
/// In the order of the blocks of 13 in SolitaireGame.cardFronts; the first two are red.
/// </summary>
public enum CardSuit
{
    Hearts,
    Diamonds,
    Clubs,
    Spades
}
