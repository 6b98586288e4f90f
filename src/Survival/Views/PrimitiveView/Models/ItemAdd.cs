/*
 * Holds what a splash shows for an added item: text plus either a ready Sprite with no sub
 * entries, or an icon name with sub entries. Whichever of Sprite and Icon is not given stays null.
 */
using UnityEngine;

namespace Survival.Views.PrimitiveView.Models
{
    public class ItemAdd
    {
        public ItemAdd(Sprite sprite, string text)
        {
            Sprite = sprite;
            Text = text;
            Subs = new SplashSub[0];
        }

        public ItemAdd(string icon, string text, SplashSub[] subs)
        {
            Icon = icon;
            Text = text;
            Subs = subs;
        }

        public Sprite Sprite { get; }
        public string Icon { get; }
        public string Text { get; }
        public SplashSub[] Subs { get; }
    }
}
