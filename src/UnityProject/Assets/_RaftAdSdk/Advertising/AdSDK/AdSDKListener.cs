/*
 * Receives ad state strings from the native side, logs each one, and forwards it to the video or
 * interstitial delegate. The first instance renames its object, hides it from the hierarchy and
 * keeps it across scene loads. Any later instance destroys its own object.
 */
using UnityEngine;

namespace Advertising.AdSDK
{
    /**
     * Listener for AdSDK callbacks
     */
    public class AdSDKListener : MonoBehaviour
    {
        static AdSDKListener _instanceSdk = null;

        public System.Action<string> OnInterstitalStateChange;
        public System.Action<string> OnVideoStateChange;

        public void Awake()
        {
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "ADSDK";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// When no delegate is assigned, the state is only logged.
        /// </summary>
        public void VIDEO(string state)
        {
            Debug.Log("AdSDK" + "\n" + "Video: " + state);
            if (OnVideoStateChange != null)
            {
                OnVideoStateChange(state);
            }
        }

        public void INTERSTITIAL(string state)
        {
            Debug.Log("AdSDK" + "\n" + "Interstitial: " + state);

            if (OnInterstitalStateChange != null)
            {
                OnInterstitalStateChange(state);
            }
        }
    }
}
