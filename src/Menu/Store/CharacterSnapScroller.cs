/*
 * Snap scroller for ships: every change of centred item and every finished snap refresh the
 * SelectBox, and an unlocked centred ship becomes the current character and the scroller's return
 * position.
 */
namespace Assets.Scripts.Menu.Store
{
    public class CharacterSnapScroller : SnapScroll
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
            var item = (StoreCharacter)GetSelectedItem();
            SelectBox.UpdateView(item, isFinished);

            if (item.IsUnlocked)
            {
                StoreManager.OnCharacterChange(item);
                MoveIndex = item.Index;
            }
        }
    }
}
