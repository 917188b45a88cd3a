/*
 * Sizes Text rects to the pixel width of a string, measured by adding up glyph advances in the
 * text's own font at its font size. SetTextWidth applies it at once; SetTextWidthWaiter waits for
 * the end of the frame first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public static class TextExtension
    {
        public static void SetTextWidth(this Text text, Text calcText, string str = null)
        {
            var textRect = text.GetComponent<RectTransform>();
            var size = textRect.sizeDelta;
            str = str ?? text.text;
            size.x = GetTextWidth(calcText, str);
            textRect.sizeDelta = size;
        }

        public static IEnumerator SetTextWidthWaiter(this Text text, string str = null)
        {
            yield return new WaitForEndOfFrame();
            var textRect = text.GetComponent<RectTransform>();
            var size = textRect.sizeDelta;
            size.x = GetTextWidth(text, str);
            textRect.sizeDelta = size;
        }

        /// <summary>
        /// Asks the font to load every glyph of the string before reading its metrics, so
        /// GetCharacterInfo has data. It always measures in normal style, and an empty string gives
        /// width 0.
        /// </summary>
        private static int GetTextWidth(Text text, string str)
        {
            int textWidth = 0;
            str = str ?? text.text;
            var array = str.ToCharArray();
            text.font.RequestCharactersInTexture(str, text.fontSize, FontStyle.Normal);
            CharacterInfo characterInfo;
            foreach (var character in array)
            {
                text.font.GetCharacterInfo(character, out characterInfo, text.fontSize);
                textWidth += characterInfo.advance;
            }
            return textWidth;
        }
    }
}
