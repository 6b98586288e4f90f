/*
 * Sets a UI Text's content and resizes its RectTransform height to fit, estimating line count from
 * width and font size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public class AutosizeLayoutTextRect : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private RectTransform _rect;
        [SerializeField] private float _padding = 20f;

        public string Text
        {
            set
            {
                _text.text = value;
                // Each character is taken as half the font size wide; e.g. width 200 and font 20
                // give 20 chars per line, so a 45-char line counts 3 and height is 3*20*1.2+20=92.
                var charsPerLine = Mathf.Max(1, (int)(_rect.sizeDelta.x / (_text.fontSize * 0.5f)));
                var lines = 0;
                foreach (var line in value.Split('\n'))
                {
                    lines += Mathf.Max(1, Mathf.CeilToInt(line.Length / (float)charsPerLine));
                }

                _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, lines * _text.fontSize * 1.2f + _padding);
            }
        }
    }
}
