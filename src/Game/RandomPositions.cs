namespace Assets.Scripts.Game
{
    /// <summary>
    /// The x and y ranges a new map object is placed in.
    /// </summary>
    public struct RandomPositions
    {
        public float StartX;
        public float EndX;
        public float StartY;
        public float EndY;
    }
}
