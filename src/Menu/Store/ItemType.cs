namespace Assets.Scripts.Menu.Store
{
    /// <summary>
    /// How a store item is unlocked: from a case, as the daily reward, or for a video.
    /// </summary>
    public enum ItemType
    {
        CaseReward,
        DailyReward,
        VideoReward
    }
}
