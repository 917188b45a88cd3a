/*
 * Kinds of message box item; Empty is first, so it is the enum's default value.
 */
namespace Assets.Scripts.Menu.MessageBoxItems
{
    public enum MessageBoxItemType
    {
        Empty,
        FreeStars,
        OpenCase,
        RateUs,
        WatchVideo,
        PremiumPropose,
        Facebook,
        Twitter,
        Instagram,
        Share
    }
}
