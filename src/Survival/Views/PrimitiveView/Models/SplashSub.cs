/*
 * Immutable data for one sub entry of a splash: an icon name, a text and a background name.
 */
namespace Survival.Views.PrimitiveView.Models
{
    public class SplashSub
    {
        public SplashSub(string icon, string text, string background)
        {
            Icon = icon;
            Text = text;
            Background = background;
        }

        public string Icon { get; }
        public string Text { get; }
        public string Background { get; }
    }
}
