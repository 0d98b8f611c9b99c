/// <summary>
/// Builds an inactive card GameObject at the origin for the card at the given index, calls
/// CreateBaseCard, then attaches a LevelFactory initialised with the card's first scenario, or null
/// when it has none.
/// </summary>
public class CustomCardBuilder : CardBuilder
{
    public CustomCardBuilder(Level level) : base(level) { }

    public override UnityEngine.GameObject BuildCard(int currentCardNumber)
    {
        Card card = cards[currentCardNumber];
        cardBase = new UnityEngine.GameObject("Card_" + card.id);
        cardBase.SetActive(false);
        cardBase.transform.position = UnityEngine.Vector3.zero;

        CreateBaseCard(card);

        var levelFactory = cardBase.AddComponent<LevelFactory>();
        levelFactory.Init(card, cardBase, (card.scenarios.Count > 0) ? card.scenarios[0] : null);

        return cardBase;
    }
}
