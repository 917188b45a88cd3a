/*
 * Store panel that lists characters and trails in two snap scrollers and sells random case rewards
 * for stars. All state is read from and written to GameDataManager.Instance.CharacterData.
 * Initialize must run before Open or Close: it marks items unlocked from saved names, sets the
 * current selections and builds the player from them. Scroller events call OnCharacterChange and
 * OnTrailChange, which store and save each new choice. A case purchase runs BuyCase, then
 * SelectItemType, then OpenCase on the chosen scroller, then UnlockItem and ShowBlackout;
 * HideBlackout later undoes the blackout and clears the chosen scroller.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using Assets.Scripts.Menu.Panels;
using Assets.Scripts.Menu.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Store
{
    public class StoreManager : APanel
    {
        [Space]
        [SerializeField] [Range(0, 100)] private float _trailPercent;
        [SerializeField] private CharacterView _characterView;
        [SerializeField] private Text _charactersText;
        [SerializeField] private Text _trailText;
        [SerializeField] private Text _buyText;
        [SerializeField] private Transform _blackout;
        [SerializeField] private GameObject _background;
        [SerializeField] private PopupController _popupController;
        [SerializeField] private CharacterCreator _characterCreator;

        [Header("Scrolls:")]
        [SerializeField] private CharacterSnapScroller _characterSnapScroller;
        [SerializeField] private TrailSnapScroller _trailSnapScroller;
       
        [Space]
        [Header("Prefab lsits:")]
        public StoreCharacter[] _characters;
        public StoreTrail[] _trails;

        private StoreCharacter _selectedCharacter;
        private StoreTrail _selectedTrail;
        private SnapScroll _selectedScroll;
        private int _starterPrice = 1000;
        private int _additionalPrice = 100;
        
        /// <summary>
        /// Case price grows by 100 stars per case bought: 0 bought gives 1000, 3 bought gives 1300.
        /// </summary>
        public int Price => _starterPrice + _additionalPrice * GameDataManager.Instance.CharacterData.СasesPurchased;

        /// <summary>
        /// True while either opened list is shorter than the number of CaseReward items of its
        /// kind. A false value hides the middle menu button.
        /// </summary>
        public bool HasItems => GameDataManager.Instance.CharacterData.OpenedTrails.Count < _trails.Count(x => x.Type == ItemType.CaseReward) ||
                                GameDataManager.Instance.CharacterData.OpenedCharacters.Count < _characters.Count(x => x.Type == ItemType.CaseReward);

        public override void Open()
        {
            _background.SetActive(true);
            _characterView.gameObject.SetActive(true);
            UpdateTexts();
            base.Open();
        }

        public override void Close()
        {
            // Rebuilds the player from the current selection before hiding the store, so changes
            // made here reach the game; _selectedCharacter and _selectedTrail must already be set
            // by Initialize.
            _characterCreator.CreatePlayer(_selectedCharacter.Prefab, _selectedTrail.Prefab);
            base.Close();
            _characterView.gameObject.SetActive(false);
            _background.SetActive(false);
            _characterView.UpdateView(_selectedCharacter, _selectedTrail);
            _characterSnapScroller.Clear();
            _trailSnapScroller.Clear();
            _characterView.ShowPresentBg(false);
        }

        public override MenuPanelType GetPanelType()
        {
            return MenuPanelType.Store;
        }

        public void Initialize()
        {
            // Starts at 0, so a scroller opens on its first item when no saved name matches.
            var number = 0;
            for (var i = 0; i < _characters.Length; i++)
            {
                var character = _characters[i];
                character.IsUnlocked = GameDataManager.Instance.CharacterData.OpenedCharacters.Contains(character.Name);
                // Only the first item matching the saved name is selected, and a selection from an
                // earlier Initialize call is kept; IsUnlocked is still refreshed for every item.
                if (_selectedCharacter == null)
                {
                    if (character.Name == GameDataManager.Instance.CharacterData.CurrentCharacter)
                    {
                        _selectedCharacter = character;
                        number = i;
                    }
                }
            }
            
            _characterSnapScroller.Initialize(_characters, number);
            
            for (var i = 0; i < _trails.Length; i++)
            {
                var ship = _trails[i];
                ship.IsUnlocked = GameDataManager.Instance.CharacterData.OpenedTrails.Contains(ship.Name);
                if (_selectedTrail == null)
                {
                    if (ship.Name == GameDataManager.Instance.CharacterData.CurrentTrail)
                    {
                        _selectedTrail = ship;
                        number = i;
                    }
                }
            }
            
            _trailSnapScroller.Initialize(_trails, number);
            
            // Needs both selections to have matched saved names, since their prefabs are read
            // directly.
            _characterCreator.CreatePlayer(_selectedCharacter.Prefab, _selectedTrail.Prefab);
            _characterView.Initialize();
            _characterView.UpdateView(_selectedCharacter, _selectedTrail);
        }

        public void OnCharacterChange(StoreCharacter character)
        {
            // Picking the already current character does nothing, which avoids a save and a
            // preview reset on each scroller event.
            if (character.Name != GameDataManager.Instance.CharacterData.CurrentCharacter)
            {
                _selectedCharacter = character;
                GameDataManager.Instance.CharacterData.CurrentCharacter = _selectedCharacter.Name;
                GameDataManager.Instance.SaveCharactersData();
                _characterView.ShowPresentBg(false);
                _characterView.SetPreviewShip(character);
                _characterView.UpdateView();
            }
        }
        
        public void OnTrailChange(StoreTrail trail)
        {
            if (trail.Name != GameDataManager.Instance.CharacterData.CurrentTrail)
            {
                _selectedTrail = trail;
                GameDataManager.Instance.CharacterData.CurrentTrail = _selectedTrail.Name;
                GameDataManager.Instance.SaveCharactersData();
                _characterView.ShowPresentBg(false);
                _characterView.SetPreviewTrail(trail);
                _characterView.UpdateView();
            }
        }

        /// <summary>
        /// Each id is offered to the character scroller first and to the trail scroller only if the
        /// first one does not restore it. Ids neither scroller knows are ignored, ids already
        /// opened are not added twice, and data is saved once at the end.
        /// </summary>
        public void UpdateRestoredPurchases(List<string> bought)
        {
            for (var i = 0; i < bought.Count; i++)
            {
                if (_characterSnapScroller.RestoreItem(bought[i]))
                {
                    if (!GameDataManager.Instance.CharacterData.OpenedCharacters.Contains(bought[i]))
                        GameDataManager.Instance.CharacterData.OpenedCharacters.Add(bought[i]);
                }
                else if (_trailSnapScroller.RestoreItem(bought[i]))
                {
                    if (!GameDataManager.Instance.CharacterData.OpenedTrails.Contains(bought[i]))
                        GameDataManager.Instance.CharacterData.OpenedTrails.Add(bought[i]);
                }
            }
            
            GameDataManager.Instance.SaveCharactersData();
        }
        
        /// <summary>
        /// Unlike case rewards, a bought item does not change the case price, so only the counters
        /// are refreshed. Data is saved only when the id is new.
        /// </summary>
        public void OnDonateBuy(string id)
        {
            if (_characterSnapScroller.DonateBuySuccess(id))
            {
                if (!GameDataManager.Instance.CharacterData.OpenedCharacters.Contains(id))
                {
                    GameDataManager.Instance.CharacterData.OpenedCharacters.Add(id);
                    GameDataManager.Instance.SaveCharactersData();
                }
            }
            else if (_trailSnapScroller.DonateBuySuccess(id))
            {
                if (!GameDataManager.Instance.CharacterData.OpenedTrails.Contains(id))
                {
                    GameDataManager.Instance.CharacterData.OpenedTrails.Add(id);
                    GameDataManager.Instance.SaveCharactersData();
                }
            }

            UpdateTexts(false);
            if (!HasItems)
            {
                MenuUiController.HideMidButton();
            }
        }
        
        public void BuyCase()
        {
            MenuUiController.StopAdditionalAnimation();
            _characterView.ShowPresentBg(false);
            // Needs enough stars and no case animation in progress; any other case, including a
            // case already being shown, opens the watch-video popup instead.
            if (GameDataManager.Instance.GameData.Stars >= Price && !_characterView.IsBuyCase)
            {
                SelectItemType();
                // Null when every case reward is already opened, so the click then does nothing.
                if (_selectedScroll != null)
                {
                    var item = _selectedScroll.OpenCase();
                    UnlockItem(item);
                    ShowBlackout();
                    // Runs after UnlockItem has raised the purchase count, so the label shows the
                    // next price: with 1250 stars and 2 cases bought, 1200 is charged and the
                    // label becomes 1300.
                    UpdateTexts();
                    // The label width is set at the end of the frame, once the new text is in
                    // place.
                    StartCoroutine(_buyText.SetTextWidthWaiter(Price.ToString()));
                }
            }
            else
            {
                _popupController.OpenWatchVideo();
            }
        }

        /// <summary>
        /// The kind of item comes from _selectedScroll, so SelectItemType must run first. The name
        /// is added without a duplicate check.
        /// </summary>
        public void UnlockItem(string itemName)
        {
            if (_selectedScroll is CharacterSnapScroller)
                GameDataManager.Instance.CharacterData.OpenedCharacters.Add(itemName);
            else
                GameDataManager.Instance.CharacterData.OpenedTrails.Add(itemName);
            // Price is charged before the purchase count goes up, so the buyer pays the old price.
            StarsCounter.Instance.CollectSetOfStars(-Price);
            GameDataManager.Instance.CharacterData.СasesPurchased++;
            GameDataManager.Instance.SaveCharactersData();
            GameDataManager.Instance.SaveGameData();
            if (!HasItems)
            {
                MenuUiController.HideMidButton();
            }
        }

        /// <summary>
        /// Picks the scroller a case draws from: only kinds whose opened count is below their
        /// CaseReward count can be chosen.
        /// </summary>
        private void SelectItemType()
        {
            bool chars = GameDataManager.Instance.CharacterData.OpenedCharacters.Count < _characters.Count(x => x.Type == ItemType.CaseReward);
            bool trails = GameDataManager.Instance.CharacterData.OpenedTrails.Count < _trails.Count(x => x.Type == ItemType.CaseReward);
            if (trails && chars)
            {
                // rnd is an integer from 0 to 99, and a trail is chosen when rnd < _trailPercent.
                // For example, 30 gives trails 30 of 100 outcomes.
                var rnd = Random.Range(0, 100);
                _selectedScroll = rnd >= _trailPercent ? (SnapScroll)_characterSnapScroller : _trailSnapScroller;
            }
            else if (chars)
            {
                _selectedScroll = _characterSnapScroller;
            }
            else if (trails)
            {
                _selectedScroll = _trailSnapScroller;
            }
            else
            {
                _selectedScroll = null;
            }
        }

        /// <summary>
        /// Moves the character view and the chosen scroller under the blackout so they stay visible
        /// above it; setting IsBuyCase makes BuyCase refuse a second case until HideBlackout.
        /// </summary>
        public void ShowBlackout()
        {
            _blackout.gameObject.SetActive(true);
            _characterView.IsBuyCase = true;
            _characterView.Transform.SetParent(_blackout);
            if (_selectedScroll != null)
            {
                _selectedScroll.Transform.SetParent(_blackout);
            }
        }

        /// <summary>
        /// Reverses ShowBlackout and so needs _selectedScroll to be set. SetAsFirstSibling puts the
        /// view back first among its siblings, so it is drawn behind them.
        /// </summary>
        public void HideBlackout()
        {
            _blackout.gameObject.SetActive(false);
            _selectedScroll.Reshuffle();
            _selectedScroll.Transform.SetParent(_selectedScroll.Parent);
            _characterView.Transform.SetParent(_characterView.Parent);
            _characterView.Transform.SetAsFirstSibling();
            _characterView.ShowPresentBg(true);
            _characterView.PlayParticles();
            _characterView.IsBuyCase = false;
            _selectedScroll = null;
            // Restarts the attention animation only while case rewards remain.
            if (HasItems)
            {
                MenuUiController.PlayAdditionalAnimation();
            }
        }

        public void WatchVideo()
        {
            // Passing null makes AdvertisingManager fall back to its own star reward on success.
            GameController.Instance.AdvertisingManager.WatchRewardedVideo(null);
        }

        /// <summary>
        /// The counters show opened items against all items of each kind, not only case rewards.
        /// </summary>
        private void UpdateTexts(bool updatePrice = true)
        {
            if (updatePrice)
                _buyText.text = Price.ToString();
            _charactersText.text = $"{GameDataManager.Instance.CharacterData.OpenedCharacters.Count}/{_characters.Length}";
            _trailText.text = $"{GameDataManager.Instance.CharacterData.OpenedTrails.Count}/{_trails.Length}";
        }
    }
}
