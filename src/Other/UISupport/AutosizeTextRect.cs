/*
 * Exposes a write-only Text property that forwards the string to a Unity UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public class AutosizeTextRect : MonoBehaviour
    {
        [SerializeField] private Text _text;

        public string Text
        {
            set { _text.text = value; }
        }
    }
}
