using System;

namespace Acme.Merchant
{
    /// <summary>
    /// Serializable, so Unity stores Uid inside whatever asset embeds it.
    /// </summary>
    [Serializable]
    public class Product
    {
        public string Uid;
    }
}
