/*
 * Fluent builder that wraps a log line in Unity rich-text tags before logging it.
 */
using UnityEngine;

namespace Diagnostics.Extensions
{
    public class PlainMessage
    {
        private string _text;

        public PlainMessage(string text)
        {
            _text = text;
        }

        public PlainMessage Red => Wrap("<color=red>", "</color>");

        public PlainMessage Green => Wrap("<color=green>", "</color>");

        public PlainMessage Blue => Wrap("<color=blue>", "</color>");

        public PlainMessage Bold => Wrap("<b>", "</b>");

        public PlainMessage Italic => Wrap("<i>", "</i>");

        public void Log()
        {
            Debug.Log(_text);
        }

        private PlainMessage Wrap(string open, string close)
        {
            // Mutates and returns the same instance, so wrappers stack outward.
            // Plain("x").Red.Bold logs <b><color=red>x</color></b>, and reading a property twice
            // wraps the text twice.
            _text = open + _text + close;
            return this;
        }
    }
}
