/*
 * Shows the player's star total and credits stars. Each OnPickStar event pops a StarUi from the
 * pool to fly toward EndPoint. When it arrives, OnStarPicked returns it to the pool, adds one star
 * (two with premium) to both the run count and the saved total, and saves at once.
 * CollectSetOfStars animates a bulk reward by adding it over 50 frames, then the remainder, then
 * saving. The static Instance is set in Awake so StarUi can reach it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.DataStore;
using Assets.Scripts.Game.Player;
using Assets.Scripts.Game.States;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Ui
{
    public class StarsCounter : MonoBehaviour
    {
        public Transform EndPoint;
        public Camera Camera;

        [SerializeField] private Text _starsCountText;

        [SerializeField] private StarUi _starUi;
        private List<StarUi> _starUis;

        private Animation _animation;

        public static StarsCounter Instance;

        private readonly string _starCollect = "STARcollect";
        private readonly string _starSetCollect = "STARcollectFromFreeChest";

        private void Awake()
        {
            Instance = this;
            CharacterCollider.OnPickStar += PickStar;
            _animation = GetComponent<Animation>();
            _starUis = new List<StarUi>();

        }

        private void Start()
        {
            _starsCountText.text = GameDataManager.Instance.GameData.Stars.ToString();
        }


        public void PickStar(GenerateObject star)
        {
            var element = (StarUi) Assets.Scripts.Game.ObjectPool.PoolManager.Instance.Pop(_starUi);
            element.TuneTransform(star.transform.position, star.transform.rotation, transform);
                _starUis.Add(element);
        }

        public void OnStarPicked(StarUi star)
        {
            _animation.Play(_starCollect, PlayMode.StopAll);
            _starUis.Remove(star);
            star.Push();
            // Premium doubles every star flown in. The same count goes to both the per-run tally
            // and the saved total.
            var count = GameDataManager.Instance.GameData.HasPremium ? 2 : 1;
            GameDataManager.Instance.GameProcessData.StarsPerGame += count;
            GameDataManager.Instance.GameData.Stars += count;
            GameDataManager.Instance.SaveGameData();
            UpdateStars();
        }

        public void UpdateStars()
        {
            _starsCountText.text = GameDataManager.Instance.GameData.Stars.ToString();
        }

        public void CollectSetOfStars(int count)
        {
            _animation.Play(_starSetCollect);
            StartCoroutine(CollectSetOfStarsWaiter(count));
        }

        private IEnumerator CollectSetOfStarsWaiter(int count)
        {
            // count is split into 50 equal integer steps plus a remainder. For example, 123 gives
            // a step of 2, adds 100 over 50 frames and the final 23 at the end. A count under 50
            // gives a step of 0, so the whole amount arrives at the end.
            int step = count / 50;
            yield return WaitForFrames(5);
            for (int i = 0; i < 50; i++)
            {
                GameDataManager.Instance.GameData.Stars += step;
                UpdateStars();
                yield return null;
            }

            GameDataManager.Instance.GameData.Stars += count - step * 50;
            UpdateStars();

            // Data is saved once, after all steps, so the intermediate totals are not persisted.
            GameDataManager.Instance.SaveGameData();
            yield return WaitForFrames(5);

        }
        
        /// <summary>
        /// Each yield of null waits one frame, so this waits frameCount frames, and 0 or less
        /// returns at once.
        /// </summary>
        private IEnumerator WaitForFrames(int frameCount)
        {
            while (frameCount > 0)
            {
                frameCount--;
                yield return null;
            }
        }

        private void OnDestroy()
        {
            CharacterCollider.OnPickStar -= PickStar;
        }
    }
}
