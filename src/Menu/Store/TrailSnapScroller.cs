/*
 * Trail scroller that updates the select box on each item change and on scroll end. Only unlocked
 * trails are sent to StoreManager as the new selection and stored in MoveIndex; locked trails are
 * shown but never selected.
 */
namespace Assets.Scripts.Menu.Store
{
    public class TrailSnapScroller : SnapScroll
    {
        protected override void OnElementChange()
        {
            UpdateItem(false);
        }

        protected override void OnSrollingFinish()
        {
            UpdateItem(true);
        }
        
        private void UpdateItem(bool isFinished)
        {
            var item = (StoreTrail) GetSelectedItem();
            SelectBox.UpdateView(item, isFinished);
            if (item.IsUnlocked)
            {
                StoreManager.OnTrailChange(item);
                MoveIndex = item.Index;
            }
        }
    }
}
