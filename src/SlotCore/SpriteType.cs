namespace SlotCore
{
    /// <summary>
    /// Indices into RiskView.iconsCard: the face-down card, then the colours in the controller's
    /// card numbers (1 red, 2 black), so a drawn card indexes its own sprite.
    /// </summary>
    public enum SpriteType
    {
        Value,
        Red,
        Black
    }
}
