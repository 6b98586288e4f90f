/*
 * Native ad provider for the AdSDK backend that returns fixed values: a total of 0, current index
 * 0, an empty JSON string, and true for any package check. Loading, click, impression and cleanup
 * calls do nothing, so callers never receive a native ad from it.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using Extentons.NativeBridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKNativeProvider : INativeProvider
    {
        readonly INativeBridge _bridge;
        
        public AdSDKNativeProvider( AndroidJavaObject proxy )
        {
        }

        #region Native Ad

        public void LoadMore()
        {
        }

        public int Total()
        {
            return 0;
        }

        public string GetCurrentJSON()
        {
            return "";
        }

        public int GetCurrentIndex()
        {
            return 0;
        }

        public void SendClick(int index)
        {
        }

        public void SendImpression(int index)
        {
        }

        public void Clean()
        {
        }

        public bool IsPackageExists( string package )
        {
            return true;
        }

        #endregion
    }
}
