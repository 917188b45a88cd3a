/*
 * Groups the data for the left, middle and right footer buttons that one panel shows.
 */
using System;

namespace Assets.Scripts.Menu.FooterPanel
{
    [Serializable]
    public class UpdateEventsModel
    {
        public UpdateEventData LeftButtonData;
        public UpdateEventData MidButtonData;
        public UpdateEventData RightButtonData;
    }
}
