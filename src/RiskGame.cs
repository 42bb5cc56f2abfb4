/// <summary>
/// Identifiers for each risk mini-game variant, with NONE as the default zero value.
/// </summary>
public enum RiskGame
{
    NONE,
    CARD,
    CARD2,
    SAFE,
    MONKEY,
    KEKS,
    GNOME,
    FRUIT,
    FRUIT2,
    HAUNTER,
    GARAGE,
    DRINK,
    ISLAND,
    SWEET,
    CHUKCHA,
    ClIMBER,
    PIRATE,  
    FAIRYLAND
}
