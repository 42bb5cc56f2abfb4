/// <summary>
/// Fruit ids of the cocktail slot and roulette, as FruitCocktailSlot's item ids and the
/// multiplier table use them; BlackScreen is the roulette's empty cell and 7 has no fruit here.
/// </summary>
public enum CocktailId
{
    BlackScreen = 0,
    Apple = 1,
    Pineapple = 2,
    Gum = 3,
    Banana = 4,
    Lemon = 5,
    Watermelon = 6,
    Poker = 8
}
