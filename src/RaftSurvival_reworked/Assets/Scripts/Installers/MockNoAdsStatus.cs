/*
 * Holds a no-ads flag in memory only, starting false; On, Off and Toggle set it, and nothing
 * persists it between instances.
 */
using Acme.Interfaces;
using Zenject;

namespace Installers
{
    public class MockNoAdsStatus : IGetNoAdsStatus, INoAdsStatus
    {
        [Inject]
        public MockNoAdsStatus()
        {
        }

        public void On()
        {
            HasNoAds = true;
        }

        public void Off()
        {
            HasNoAds = false;
        }

        public void Toggle()
        {
            HasNoAds = !HasNoAds;
        }

        public bool HasNoAds { get; set; }
    }
}
