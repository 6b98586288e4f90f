/*
 * Banner provider for the AdSDK backend. Show, Hide and Destroy have empty bodies, and
 * GetBannerHeight reports a height of 0, so callers get no banner and no reserved space from it.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using Extentons.NativeBridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKBannerProvider : IBannerProvider
    {
        readonly INativeBridge _bridge;

        public AdSDKBannerProvider( AndroidJavaObject proxy )
        {
        }

        public void Show( BannerPosition position, int scene = 0 )
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
            
        }

        public int GetBannerHeight()
        {
            return 0;
        }
    }
}
