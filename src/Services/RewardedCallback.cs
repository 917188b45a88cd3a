namespace Assets.Scripts.Services
{
    /// <summary>
    /// Called once a rewarded video closes; success is true only if it was watched to the end.
    /// </summary>
    public delegate void RewardedCallback(bool success);
}
