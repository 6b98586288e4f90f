/*
 * Serializable store offer: an id, a price kept as text, and rewards.
 */
using System;
using Acme.Merchant;

namespace Acme.Market
{
    [Serializable]
    public class Goods
    {
        public string Uid;
        public string Price;
        public Valuable[] Reward;
    }
}
