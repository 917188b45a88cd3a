namespace Assets.Scripts.Game.States
{
    /// <summary>
    /// The name each state registers under in the GameStateManager.
    /// </summary>
    public enum State
    {
        Menu,
        Game,
        GameOver,
        PostGame,
        FuelOff
    }
}
