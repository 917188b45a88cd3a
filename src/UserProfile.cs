/*
 * One leaderboard row. Initialize copies a ScoreUser into the rank, name and score labels and
 * stores the id and score. Select and Clear swap the blue and white colors to highlight a row or
 * return it to normal. Push and Pop hide a row or show it again after filling it, which
 * FacebookManager uses to reuse rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class UserProfile : MonoBehaviour
    {
        public Text Rank;
        public Image Picture;
        public Text Name;
        public Text Score;
        public Image Background;

        public readonly Color32 BlueColor = new Color32(58, 85, 159, 255);
        public readonly Color32 WhiteColor = new Color32(255,255,255,255);

        public string Id { get; set; }
        /// <summary>
        /// Set from the score on Initialize. FacebookManager overwrites it when posting a new
        /// score.
        /// </summary>
        public int BestScore { get; set; }

        /// <summary>
        /// The highlighted look uses blue text on a white background; Clear restores white text on
        /// blue.
        /// </summary>
        public void Select()
        {
            Rank.color = BlueColor;
            Name.color = BlueColor;
            Score.color = BlueColor;
            Background.color = WhiteColor;
        }

        public void Clear()
        {
            Rank.color = WhiteColor;
            Name.color = WhiteColor;
            Score.color = WhiteColor;
            Background.color = BlueColor;
        }

        public void Push()
        {
            gameObject.SetActive(false);
        }

        public void Initialize(ScoreUser info)
        {
            BestScore = info.Score;
            Rank.text = info.Num.ToString();
            Name.text = info.Name;
            Score.text = info.Score.ToString();
            Id = info.Id;
        }

        /// <summary>
        /// Moving the row to the last sibling means rows appear in the parent in the order they
        /// were popped, which matches their rank order.
        /// </summary>
        public void Pop(ScoreUser info)
        {
            Initialize(info);
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }
    }
}
