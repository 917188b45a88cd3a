/*
 * Draws a line chart of scores in a UI container. Each of the first length values becomes a line
 * point and a circle marker, scaled to fit the container, and the highest value gets a label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Statistics
{
    public class ChartBuilder: MonoBehaviour
    {
        [SerializeField] private RectTransform _container;
        [SerializeField] private LineRenderer _line;
        [SerializeField] private Text _bestScoreText;
        [SerializeField] private RectTransform[] _circles;
        
        /// <summary>
        /// Values must be non-empty, because Max throws on an empty sequence. Length must not
        /// exceed values.Length or _circles.Length, since both are indexed up to it.
        /// </summary>
        public void Build(int[] values, int length)
        {
            var max = values.Max();
            // Vertical units per score, leaving a 120 margin; a max of 0 uses 1, which avoids
            // dividing by zero. Example: height 420 and max 20 give 15.
            var max1 = (_container.sizeDelta.y - 120f) / (max == 0 ? 1 : max);
            // Divides by values.Length, so spacing follows the array size: width 600 and 4 values
            // give 130, which puts value 10 at index 2 at x 340 and y 175.
            var max0 = (_container.sizeDelta.x - 80f) / values.Length;

            var position = VectorUtility.Zero;

            _line.positionCount = length;
            _bestScoreText.gameObject.SetActive(length > 0);

            for (var k = 0; k < _circles.Length; k++)
            {
                _circles[k].gameObject.SetActive(k < length);
            }
            
            for (var j = 0; j < length; j++)
            {
                position.x = 80f + (float)j * max0;
                position.y = 25f + (float)values[j] * max1;
                _line.SetPosition(j, position);
                _circles[j].localPosition = position;
                
                // If several values tie the max, the label ends at the last of them, 10 units
                // above its point.
                if (values[j] == max)
                {
                    _bestScoreText.text = values[j].ToString();
                    position.y += 10;
                    _bestScoreText.transform.localPosition = position;
                }
            }
        }
    }
}
