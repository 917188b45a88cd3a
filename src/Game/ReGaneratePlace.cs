namespace Assets.Scripts.Game
{
    /// <summary>
    /// The side toward which the map or background moved; None means the whole zone.
    /// </summary>
    public enum ReGaneratePlace
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }
}
