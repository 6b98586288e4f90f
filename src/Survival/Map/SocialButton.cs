/*
 * A UI button carrying one social entry's Id and Url; Set stores the entry and names the object
 * after its Id.
 */
using System;
using Survival.Widgets.UI.Button;

namespace Survival.Map
{
    public class SocialButton : UISimpleButton
    {
        [Serializable]
        public class Settings
        {
            public string Id;
            public string Url;
        }

        public Settings Current { get; private set; }

        public void Set(Settings settings)
        {
            Current = settings;
            name = "Social." + settings.Id;
        }
    }
}
