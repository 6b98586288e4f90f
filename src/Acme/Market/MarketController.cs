/*
 * Looks up goods by uid in the goods list and runs purchases: Buy calls onComplete with the goods
 * when Paid is set, otherwise onFail, and either callback may be null. Prices are returned as the
 * stored text.
 */
using System;
using System.Linq;
using Acme.Merchant;

namespace Acme.Market
{
    public class MarketController
    {
        private readonly GoodsList _goods;

        // The store answers unpaid; only a test sets this to make a purchase succeed.
        public bool Paid;

        public MarketController(GoodsList goods)
        {
            _goods = goods;
        }

        public string Price(Goods goods)
        {
            return goods.Price;
        }

        public string Price(string uid)
        {
            return Price(Find(uid));
        }

        public void Buy(Goods goods, Action<Goods> onComplete, Action onFail)
        {
            if (Paid)
            {
                onComplete?.Invoke(goods);
                return;
            }
            onFail?.Invoke();
        }

        public void Buy(string uid, Action<Goods> onComplete, Action onFail)
        {
            Buy(Find(uid), onComplete, onFail);
        }

        private Goods Find(string uid)
        {
            // First throws InvalidOperationException when no goods match, so the uid overloads
            // throw for unknown ids.
            return _goods.All.First(x => x.Uid == uid);
        }
    }
}
