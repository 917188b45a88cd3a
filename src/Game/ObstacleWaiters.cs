namespace Assets.Scripts.Game
{
    /// <summary>
    /// How many regenerations each rare obstacle still has to wait before it may spawn again.
    /// </summary>
    public class ObstacleWaiters
    {
        public int ShootingObstacle;
        public int MeteorObstacle;

        public void Reset()
        {
            ShootingObstacle = 0;
            MeteorObstacle = 0;
        }
    }
}
