using System;
using Acme.Merchant;

namespace Acme.Market
{
    /// <summary>
    /// Unity serializes these public fields by name, so renaming one loses values stored under the
    /// old name.
    /// </summary>
    [Serializable]
    public class IAPItem
    {
        public string Uid;
        public string Icon_id;
        public int discount;
        public string name_lang_key;
        public Valuable[] Rewards;
    }
}
