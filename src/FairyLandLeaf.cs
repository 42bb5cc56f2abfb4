/// <summary>
/// A leaf the fairy can jump to; Index is its place in its zone.
/// </summary>
public class FairyLandLeaf : ThimbleItem
{
    public int Index;
}
