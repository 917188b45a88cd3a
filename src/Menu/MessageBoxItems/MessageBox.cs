/*
 * Shows one promotional item at a time in a menu strip and runs a free-stars countdown. Awake
 * turns the serialized item assets into a lookup by type. Each enable recomputes the remaining
 * wait from the saved start time and picks an item by priority. Update counts the wait down, draws
 * it as hh:mm:ss on the free-stars item and raises the claimable flag at zero. The button runs the
 * shown item's action, except for free stars, where a claim awards stars, saves a new start time
 * and restarts the countdown with a longer wait.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.MessageBoxItems
{
    public class MessageBox : MonoBehaviour
    {
        [Header("Message box content:")]
        [SerializeField] private Image _leftImage;
        [SerializeField] private Text _midText;
        [SerializeField] private Image _rightImage;
        
        [Space][Header("Others:")]
        [SerializeField] private Button _button;
        [SerializeField] private MessageBoxItem[] _itemsList;

        /// <summary>
        /// Item whose sprites, text and click handler are currently on screen.
        /// </summary>
        private MessageBoxItem _current;
        /// <summary>
        /// One item per type, built from _itemsList in Initialize and used for every later
        /// selection.
        /// </summary>
        private Dictionary<MessageBoxItemType, MessageBoxItem> _items;
        /// <summary>
        /// How many times each type was shown since the last clear; drives the once-only and
        /// three-in-a-row rules in SelectBox and GetRandomType.
        /// </summary>
        private Dictionary<MessageBoxItemType, int> _showInfo;
        /// <summary>
        /// Scratch buffer for GetRandomType, cleared and refilled on each call.
        /// </summary>
        private List<MessageBoxItemType> _randomList;
        /// <summary>
        /// Seconds left before free stars can be claimed; counted down by Update and reset by
        /// SetTime and GetFreeStars.
        /// </summary>
        private float _time;
        /// <summary>
        /// True while the stars are claimable; Update stops counting then, and GetFreeStars accepts
        /// the click only in this state.
        /// </summary>
        private bool _freeStars;
        
        /// <summary>
        /// Wait in minutes before the next claim, indexed by how many claims were made and capped
        /// at the last entry: 0 claims waits 2 minutes, 3 claims wait 25, and 7 or more wait 240.
        /// </summary>
        private readonly int[] _freeStarsMinutes = new[] { 2, 5, 10, 25, 40, 60, 120, 240 };

        #region Base methods

        private void Awake()
        {
            // Awake runs before OnEnable, so the lookup and the initial item exist before SetTime
            // and SelectBox read them.
            Initialize();
        }

        private void OnEnable()
        {
            // The wait is set before selection so that SelectBox already sees a raised claimable
            // flag.
            SetTime();
            SelectBox();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // The countdown is driven by frame time, so after time away from the app it is
            // recomputed from the wall clock.
            if (hasFocus)
            {
                SetTime();
            }
        }

        private void Update()
        {
            if (_freeStars)
            {
                return;
            }
            
            _time -= Time.deltaTime;

            if (_current.GetItemType() == MessageBoxItemType.FreeStars)
            {
                // Whole seconds formatted as hours, minutes and seconds: 3725 gives 01:02:05.
                var time = Mathf.FloorToInt(_time);
                // A negative final frame is not drawn; the claimable branch below takes over.
                if (time >= 0)
                {
                    _midText.text = string.Format("FREE STARS IN {0:00}:{1:00}:{2:00}", time / 3600, (time / 60) % 60, time % 60);
                }
            }

            if (_time <= 0)
            {
                _freeStars = true;
                
                // Redrawing puts the item's own text back in place of the countdown text.
                if (_current.GetItemType() == MessageBoxItemType.FreeStars)
                {
                    _current = _items[MessageBoxItemType.FreeStars];
                    UpdateView();
                }
            }
        }

        #endregion

        private void Initialize()
        {
            _randomList = new List<MessageBoxItemType>();
            _showInfo = new Dictionary<MessageBoxItemType, int>();
            _items = new Dictionary<MessageBoxItemType, MessageBoxItem>();

            foreach (var item in _itemsList)
            {
                // Add throws on a second asset of the same type, so each type may have at most one
                // asset.
                _items.Add(item.GetItemType(), item);
            }

            // The free-stars item must be registered or this lookup throws; SelectBox likewise
            // needs OpenCase, RateUs and WatchVideo entries.
            _current = _items[MessageBoxItemType.FreeStars];
            // The array is dropped once copied, so the lookup is the only source afterwards.
            _itemsList = null;
        }

        /// <summary>
        /// Picks by priority: claimable stars first; then opening a case when the stars cover the
        /// store price and the store has items; then a first rating request after more than 10
        /// games and past the third session; then a random item or the video offer. Trace of the
        /// video rule with an ad loaded: the video shows three times (counts 1, 2, 3), the fourth
        /// selection is random and resets the count to 0, and the cycle repeats.
        /// </summary>
        private void SelectBox()
        {
            if (_freeStars)
            {
                _current = _items[MessageBoxItemType.FreeStars];
                UpdateView();
            }
            else if (GameDataManager.Instance.GameData.Stars >= GameController.Instance.StoreManager.Price && GameController.Instance.StoreManager.HasItems)
            {
                _current = _items[MessageBoxItemType.OpenCase];
                UpdateView();
            }
            else if (!GameDataManager.Instance.GameData.WasRated && GameDataManager.Instance.Statistics.GamesCount > 10
                && GameDataManager.Instance.GameProcessData.CurrentGameSession > 3 && !_showInfo.ContainsKey(MessageBoxItemType.RateUs))
            {
                _current = _items[MessageBoxItemType.RateUs];
                UpdateView();
                // Recording RateUs keeps this branch from offering it again until the history is
                // cleared.
                UpdateShowInfo(_current.GetItemType());
            }
            else if ((_showInfo.ContainsKey(MessageBoxItemType.WatchVideo) && _showInfo[MessageBoxItemType.WatchVideo] == 3) || !GameController.Instance.AdvertisingManager.IsRewardedLoaded())
            {
                _current = GetRandomType();
                UpdateView();
                UpdateShowInfo(_current.GetItemType());
                // Set after the random pick, even when the pick cleared the history, so the video
                // gets three more showings.
                _showInfo[MessageBoxItemType.WatchVideo] = 0;
            }
            else
            {
                _current = _items[MessageBoxItemType.WatchVideo];
                UpdateView();
                UpdateShowInfo(MessageBoxItemType.WatchVideo);
            }
        }

        /// <summary>
        /// Adds one to a type's count, starting it at 1 the first time.
        /// </summary>
        private void UpdateShowInfo(MessageBoxItemType itemType)
        {
            if (_showInfo.ContainsKey(itemType))
            {
                _showInfo[itemType]++;
            }
            else
            {
                _showInfo.Add(itemType, 1);
            }
        }

        /// <summary>
        /// True when the type has no count yet or its count is anything other than count; for
        /// example, Facebook shown once fails the check with count 1.
        /// </summary>
        private bool CheckShowInfo(MessageBoxItemType itemType, int count)
        {
            return !_showInfo.ContainsKey(itemType) || (_showInfo[itemType] != count);
        }
        
        /// <summary>
        /// Builds the pool of items still eligible; when only one or none remains, the show history
        /// is cleared so the following rounds start fresh.
        /// </summary>
        private MessageBoxItem GetRandomType()
        {
            _randomList.Clear();

            // Rating can come back through the pool until its count reaches 2, while premium and
            // each social link drop out after being shown once.
            if (!GameDataManager.Instance.GameData.WasRated && GameDataManager.Instance.Statistics.GamesCount > 10
                && GameDataManager.Instance.GameProcessData.CurrentGameSession > 3 && CheckShowInfo(MessageBoxItemType.RateUs, 2))
            {
                _randomList.Add(MessageBoxItemType.RateUs);
            }

            if (!GameDataManager.Instance.GameData.HasPremium && CheckShowInfo(MessageBoxItemType.PremiumPropose, 1) 
                && GameDataManager.Instance.GameProcessData.CurrentGameSession > 1)
            {
                _randomList.Add(MessageBoxItemType.PremiumPropose);
            }
            
            if (CheckShowInfo(MessageBoxItemType.Facebook, 1))
            {
                _randomList.Add(MessageBoxItemType.Facebook);
            }
            
            if (CheckShowInfo(MessageBoxItemType.Twitter, 1))
            {
                _randomList.Add(MessageBoxItemType.Twitter);
            }
            
            if (CheckShowInfo(MessageBoxItemType.Instagram, 1))
            {
                _randomList.Add(MessageBoxItemType.Instagram);
            }
            
            if (_randomList.Count == 1)
            {
                _showInfo.Clear();
            }

            // None left, as when the last candidate was bought or rated: the history is cleared and
            // the pool built again.
            if (_randomList.Count == 0)
            {
                _showInfo.Clear();
                return GetRandomType();
            }

            // Range with int arguments excludes the upper bound, so the index is a valid pool
            // position.
            int rn = UnityEngine.Random.Range(0, _randomList.Count);
            return _items[_randomList[rn]];
        }

        /// <summary>
        /// Each of the three slots is hidden when the item has no content for it, so nothing from
        /// the previous item stays visible.
        /// </summary>
        private void UpdateView()
        {
            if (_current.LeftSprite)
            {
                _leftImage.sprite = _current.LeftSprite;
                _leftImage.SetNativeSize();
                _leftImage.gameObject.SetActive(true);
            }
            else
            {
                _leftImage.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(_current.MidText))
            {
                // The premium offer is coloured gold and has the store price appended to its text.
                if (_current.GetItemType() == MessageBoxItemType.PremiumPropose)
                {
                    _midText.color = ColorUtility.PremiumGold;
                    _midText.text = _current.MidText + GameController.Instance.Purchaser.GetPrice("premium");
                }
                else
                {
                    _midText.color = ColorUtility.White;
                    _midText.text = _current.MidText;
                }
                
                // Called after the text is assigned, so it receives the final string.
                _midText.SetTextWidth(_midText, _midText.text);   
                _midText.gameObject.SetActive(true);
            }
            else
            {
                _midText.gameObject.SetActive(false);
            }

            if (_current.RightSprite)
            {
                _rightImage.sprite = _current.RightSprite;
                _rightImage.SetNativeSize();
                _rightImage.gameObject.SetActive(true);
            }
            else
            {
                _rightImage.gameObject.SetActive(false);
            }
            
            // Old listeners are removed first; without this, each redraw would add another handler
            // and one click would run several actions.
            _button.onClick.RemoveAllListeners();
            // Free stars route through GetFreeStars, which checks the claim and restarts the
            // timer, instead of through the asset's own action.
            if (_current.GetItemType() == MessageBoxItemType.FreeStars)
            {
                _button.onClick.AddListener(GetFreeStars);
            }
            else
            {
                _button.onClick.AddListener(_current.Action);
            }
        }
        
        //Only one times after FreeStars time finished
        private void GetFreeStars() 
        {
            // Clicks during the countdown do nothing.
            if (!_freeStars)
            {
                return;
            }
            
            _freeStars = false;
            
            StarsCounter.Instance.CollectSetOfStars(GameDataManager.Instance.FreeStarsCount);
            GameDataManager.Instance.Statistics.TotalStars += GameDataManager.Instance.FreeStarsCount;
            GameDataManager.Instance.SaveStatistics();
            
            GameDataManager.Instance.MessageBoxData.FreeStarsUseCount++;
            GameDataManager.Instance.MessageBoxData.StartDateTime = DateTime.Now;
            GameDataManager.Instance.SaveMessageBoxData();

            // The count was just raised, so this picks the wait before the next claim: after the
            // first claim the count is 1, the wait is 5 minutes and _time becomes 300.
            var index = GameDataManager.Instance.MessageBoxData.FreeStarsUseCount >= _freeStarsMinutes.Length
                ? _freeStarsMinutes.Length - 1
                : GameDataManager.Instance.MessageBoxData.FreeStarsUseCount;
            
            _time = _freeStarsMinutes[index] * 60;
            // Hidden while counting down; the next UpdateView shows it again if the item has a
            // right sprite.
            _rightImage.gameObject.SetActive(false);
            
            // Width is set from a sample countdown string rather than the current text, which
            // Update rewrites every frame.
            _midText.SetTextWidth(_midText, "FREE STARS IN 99:99:999");
        }
        
        private void SetTime()
        {
            var dateTimeNow = DateTime.Now;

            var index = GameDataManager.Instance.MessageBoxData.FreeStarsUseCount >= _freeStarsMinutes.Length
                ? _freeStarsMinutes.Length - 1
                : GameDataManager.Instance.MessageBoxData.FreeStarsUseCount;
            
            // The deadline is the saved start plus the wait for the current claim count: with
            // count 2 the wait is 10 minutes, so a start at 12:00 gives 12:10, and at 12:04 _time
            // becomes 360.
            var time = GameDataManager.Instance.MessageBoxData.StartDateTime.AddMinutes(_freeStarsMinutes[index]);

            if (time < dateTimeNow)
            {
                // The stars become claimable whatever is shown; the strip switches only from the
                // free stars or empty item, others stay until the next selection.
                _freeStars = true;
                if (_current.GetItemType() == MessageBoxItemType.FreeStars || _current.GetItemType() == MessageBoxItemType.Empty)
                {
                    _current = _items[MessageBoxItemType.FreeStars];
                    UpdateView();
                }
            }
            else
            {
                var leftTime = time - dateTimeNow;
                _time = (float)leftTime.TotalSeconds;
            }
        }
    }
}
