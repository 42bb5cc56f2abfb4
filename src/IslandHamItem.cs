/// <summary>
/// Round-2 item of the island game whose prize text drains into the total.
/// </summary>
public class IslandHamItem : SecondRoundRiskItem
{
    public string PrizeText
    {
        set { _textMesh.text = value; }
    }
}
