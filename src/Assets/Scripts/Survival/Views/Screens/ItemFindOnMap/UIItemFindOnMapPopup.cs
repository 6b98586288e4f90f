/*
 * An alert popup that also shows an item icon over a background, both loaded by sprite name.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class UIItemFindOnMapPopup : UIAlertPopup 
	{
        #region SERIALIZE FIELD

        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;

        #endregion
        #region PUBLIC API
        
        public void SetIcon(string icon, string background) 
        {
	        UISupport.SetSprite(_icon, icon);
	        UISupport.SetSprite(_background, background);
        }

        #endregion

    }
}
