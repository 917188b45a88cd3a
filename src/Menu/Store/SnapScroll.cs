/*
 * Horizontal store carousel that snaps the item nearest a centre marker into place, and can spin
 * through its items to open a random locked case. Initialize instantiates the item prefabs side by
 * side. Once Active is set by Scrolling or OpenCase, Update finds the nearest item each frame and
 * either snaps the content to it or, while a case opens, drives the content toward a precomputed
 * finish point as Rearrange wraps items from one end to the other. Subclasses react through
 * OnElementChange and OnSrollingFinish, and MoveIndex is the position the content returns to on
 * enable or Reshuffle.
 */
using Assets.Scripts.Game;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Services;
using Assets.Scripts.Menu.Panels;

namespace Assets.Scripts.Menu.Store
{
    public class SnapScroll : MonoBehaviour
    {
        [Header("Controllers")]
        [Range(0, 30)]
        [SerializeField]
        private float _snapSpeed;

        [Range(0, 30)]
        [SerializeField]
        private float _caseScrollSpeed;

        [Header("Other Objects")]
        [SerializeField]
        protected SelectBox SelectBox;

        [SerializeField]
        protected StoreManager StoreManager;

        [SerializeField]
        private RectTransform _center;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private RectTransform _canvasRect;

        [SerializeField]
        private Material _grayScale;

        [HideInInspector]
        public Transform Transform;

        [HideInInspector]
        public Transform Parent;

        [HideInInspector]
        public bool Active;

        protected int MoveIndex;

        private RectTransform _contentRect;

        private List<AScrollingItem> _items;

        private int _selectedIndex;
        private bool _isScrolling;
        private float _bound;
        private Vector2 _finish;

        private bool _findingBox;
        private float _realSnapSpeed;
        private Purchaser _purchaser;
        private AScrollingItem _openedItem;

        private void OnEnable()
        {
            MoveToIndex();
        }

        public void Initialize(AScrollingItem[] itemPrefabs, int index)
        {
            _purchaser = GameController.Instance.Purchaser;
            Transform = transform;
            Parent = Transform.parent;
            // Snap speed in world units per second, scaled with the canvas: canvas scale 0.5 and
            // _snapSpeed 10 give 500.
            _realSnapSpeed = _canvasRect.localScale.x * _snapSpeed * 100;
            Active = false;
            _contentRect = _scrollRect.content;
            MoveIndex = index;
            _items = new List<AScrollingItem>();

            Vector2 newPosition = Vector2.zero;

            for (int i = 0; i < itemPrefabs.Length; i++)
            {
                var element = Instantiate(itemPrefabs[i], _contentRect, false);
                element.Index = i;
            
                if (!element.IsUnlocked)
                {
                    // Locked items keep the grayscale material until they are unlocked.
                    element.Icon.material = _grayScale;
                }
            
                _items.Add(element);
                 
                if (i == 0)
                {
                    continue;
                }
            
                // Each item sits one of its own widths to the right of the previous one: widths of
                // 200 starting at 0 give x = 0, 200, 400.
                newPosition.x = _items[i - 1].Rect.localPosition.x + element.Rect.sizeDelta.x;
                newPosition.y = element.transform.localPosition.y;
                element.Rect.localPosition = newPosition;
            }

            // Wrap limit for Rearrange in world units, based on the first item's width: width 200,
            // 10 items and canvas scale 1 give 200 × 10 / 2 + 200 = 1200.
            _bound = (_items[0].Rect.sizeDelta.x * _items.Count / 2 + _items[0].Rect.sizeDelta.x) * _canvasRect.localScale.x;
            MoveToIndex();
        }

        private void Update()
        {
            if (!Active)
            {
                return;
            }

            // While a case opens, FindBox moves the content and the nearest item is still tracked,
            // but the snap logic is skipped.
            if (_findingBox)
            {
                FindBox();
            }

            var oldIndex = _selectedIndex;
            var min = float.MaxValue;

            for (int i = 0; i < _items.Count; i++)
            {
                var distance = Mathf.Abs(_center.position.x - _items[i].Rect.position.x);
    
                if (distance < min)
                {
                    min = distance;
                    _selectedIndex = i;
                }
            }

            if (_findingBox)
            {
                return;
            }

            Scroll(oldIndex);  
        }

        private void Scroll(int oldIndex)
        {
            // At either end, and below 500 units per second without a drag, inertia is switched
            // off so the content stops and the snap takes over.
            if ((_center.position.x <= _items[0].Rect.position.x && !_isScrolling) ||
                (_center.position.x >= _items[_items.Count - 1].Rect.position.x && !_isScrolling))
            {
                _scrollRect.inertia = false;
            }

            if (oldIndex != _selectedIndex)
            {
                OnElementChange();
            }

            var velocity = Mathf.Abs(_scrollRect.velocity.x);

            if (velocity < 500f && !_isScrolling)
            {
                _scrollRect.inertia = false;
            }

            // Snapping waits until the drag ends and the fling slows to 500 or less.
            if (_isScrolling || velocity > 500f || !Active)
            {
                return;
            }

            var diff = _center.position.x - _items[_selectedIndex].Rect.position.x;
            var position = _contentRect.position;
            position.x += diff;

            // MoveTowards caps each frame's step at _realSnapSpeed times the frame time; within
            // 0.1 of the target the content is placed exactly, Active is cleared and subclasses
            // get OnSrollingFinish.
            _contentRect.position = Vector2.MoveTowards(_contentRect.position, position, _realSnapSpeed * Time.deltaTime);
            
            if (Mathf.Abs(position.x - _contentRect.position.x) < 0.1)
            {
                _contentRect.position = position;
                Active = false;
                OnSrollingFinish();
            }
        }

        private void FindBox()
        {
            // Arrival is checked on local x alone, because the finish point lies to the left of
            // where the spin starts.
            if (_contentRect.localPosition.x <= _finish.x)
            {
                _scrollRect.enabled = true;
                _scrollRect.inertia = true;
                _findingBox = false;
                Active = false;
                OnSrollingFinish();
                // On arrival the scroll rect is handed back to the user, the blackout is hidden
                // and the won item loses its grayscale.
                StoreManager.HideBlackout();
                _openedItem.Icon.material = null;
                return;
            }

            _contentRect.localPosition = Vector2.MoveTowards(_contentRect.localPosition, _finish, _caseScrollSpeed * 100 * Time.deltaTime);
            // Items are wrapped after each step so the strip looks endless during the multi-loop
            // spin.
            Rearrange();
        }

        public string OpenCase()
        {
            var caseIndexes = new List<int>();

            for (int i = 0; i < _items.Count; i++)
            {
                if (!_items[i].IsUnlocked && _items[i].Type == ItemType.CaseReward)
                {
                    caseIndexes.Add(i);
                }
            }

            SelectBox.Clear();
            _scrollRect.enabled = false;
            _scrollRect.inertia = false;

            // Random.Range with int bounds excludes the upper one, so with n locked cases
            // randomCount falls in [2n, 3n), rounds is always 2 and selectedIndex is randomCount %
            // n; with n = 4 and a roll of 9, the case at caseIndexes[1] is chosen.
            var randomCount = UnityEngine.Random.Range(caseIndexes.Count * 2, caseIndexes.Count * 3);
            var rounds = randomCount / caseIndexes.Count;
            var selectedIndex = randomCount % caseIndexes.Count;
            var item = _items[caseIndexes[selectedIndex]];
            // Distance in items from the centred item to the target, counted forward with wrap: 10
            // items, centred Index 7 and target Index 3 give 4, then 10 - 4 = 6.
            var sumRound = Mathf.Abs(item.Index - _items[_selectedIndex].Index);

            if (item.Index < _items[_selectedIndex].Index)
            {
                sumRound = _items.Count - sumRound;
            }

            // The finish shifts the content left by sumRound item widths plus rounds full loops of
            // all items, and adds the current centring offset, converted from world to local units
            // by the canvas scale.
            _finish = _contentRect.localPosition;
            _finish.x -= _items[0].Rect.sizeDelta.x * sumRound;
            _finish.x += (_center.position.x - _items[_selectedIndex].transform.position.x) / _canvasRect.localScale.x;
            _finish.x -= _items[0].Rect.sizeDelta.x * _items.Count * rounds;

            _findingBox = true;
            Active = true;
            // The item is marked unlocked and its name is returned at once; only the grayscale
            // removal waits until FindBox arrives.
            item.IsUnlocked = true;
            _openedItem = item;

            return item.Name;
        }

        /// <summary>
        /// Moves at most one item per call: a last item past +_bound goes to the front, one scaled
        /// width left of its new neighbour; otherwise a first item past -_bound goes to the back,
        /// one width right of the previous last item.
        /// </summary>
        private void Rearrange()
        {
            var item = _items[_items.Count - 1];
    
            if (item.Rect.position.x > _bound)
            {
                _items.Remove(item);
                _items.Insert(0, item);
                Vector3 position = _items[1].Rect.position;
                position.x -= _items[0].Rect.sizeDelta.x * _canvasRect.localScale.x;
                _items[0].Rect.position = position;
            }
            else
            {
                item = _items[0];
    
                if (item.Rect.position.x < -_bound)
                {
                    _items.Remove(item);
                    _items.Add(item);
                    Vector3 position = _items[_items.Count - 2].Rect.position;
                    position.x += _items[0].Rect.sizeDelta.x * _canvasRect.localScale.x;
                    _items[_items.Count - 1].Rect.position = position;;
                }
            }
        }

        public void Reshuffle()
        {
            var newPosition = Vector2.zero;
            // Restores the Index order that Rearrange disturbed and lays the items out again from
            // the first one's current position.
            _items = _items.OrderBy(x => x.Index).ToList();

            for (int i = 0; i < _items.Count; i++)
            {
                var element = _items[i];

                if (i == 0)
                {
                    continue;
                }

                newPosition.x = _items[i - 1].Rect.localPosition.x + element.Rect.sizeDelta.x;
                newPosition.y = element.transform.localPosition.y;
                element.Rect.localPosition = newPosition;
            }

            MoveToIndex();
        }

        public AScrollingItem GetSelectedItem()
        {
            return _items[_selectedIndex];
        }

        /// <summary>
        /// With true, hides the price block and starts free scrolling with inertia; with false,
        /// only clears _isScrolling, so Update snaps once the speed drops.
        /// </summary>
        public virtual void Scrolling(bool scroll)
        {
            _isScrolling = scroll;
    
            if (scroll)
            {
                SelectBox.HideButton();
                _scrollRect.inertia = true;
                Active = true;
            }
        }

        /// <summary>
        /// Centres the item at MoveIndex; before Initialize, or with an out-of-range index, the
        /// content stays where it is.
        /// </summary>
        private void MoveToIndex()
        {
            if (_items == null || MoveIndex < 0 || MoveIndex >= _items.Count)
            {
                return;
            }

            var position = _contentRect.position;
            position.x += _center.position.x - _items[MoveIndex].Rect.position.x;
            _contentRect.position = position;
        }

        protected virtual void OnElementChange()
        {

        }

        public void Clear()
        {
            // Returns the selection to MoveIndex and shows that item as settled.
            _selectedIndex = MoveIndex;
            SelectBox.UpdateView(GetSelectedItem(), true);
        }

        public void DonateBuy()
        {
            var item = GetSelectedItem();
            var id = item.Name;
            _purchaser.BuyNonConsumable(id);
        }

        public bool DonateBuySuccess(string id)
        {
            // Returns false when no item here has that name, leaving the scroller unchanged; a
            // match is unlocked, shown in colour and passed to OnSrollingFinish.
            var item = _items.Find(x => x.Name == id);

            if (item != null)
            {
                item.IsUnlocked = true;
                item.Icon.material = null;
                SelectBox.Clear();
                OnSrollingFinish();
                return true;
            }

            return false;
        }

        public bool RestoreItem(string id)
        {
            // Like DonateBuySuccess, but it only unlocks and recolours, without touching SelectBox
            // or calling OnSrollingFinish.
            var item = _items.Find(x => x.Name == id);

            if (item)
            {
                item.IsUnlocked = true;
                item.Icon.material = null;
                return true;
            }

            return false;
        }

        protected virtual void OnSrollingFinish()
        {

        }
    }
}
