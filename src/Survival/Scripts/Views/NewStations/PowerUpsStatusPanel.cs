/*
 * Sets up a power-up status panel with the same icon in the before and after images, video markers
 * switched on or off, and optional before and after texts.
 */
using Acme.Helpers;
using Other.UISupport;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
    public class PowerUpsStatusPanel : PowerUpsNetPanel
    {
        [SerializeField] private Image _imageBefore, _imageAfter;
        [SerializeField] private Text _textBefore, _textAfter;
        [SerializeField] private Image[] _forVideo;

        public void Initialize(string icon, bool forVideo, string textBefore = "", string textAfter = ""){
            UISupport.SetSprite(_imageBefore, icon);
            UISupport.SetSprite(_imageAfter, icon);
            // The width change sits inside this loop, so it runs once per marker and not at all
            // when _forVideo is empty. Each pass sets both text widths to 28 for video or 100
            // otherwise and keeps their heights.
            for (var i = 0; i < _forVideo.Length; i++){
                _forVideo[i].gameObject.SetActive(forVideo);
                RectTransform rt = _textBefore.GetComponent<RectTransform>();
                rt.sizeDelta = forVideo ? new Vector2(28f, rt.sizeDelta.y) : new Vector2(100f, rt.sizeDelta.y);
                rt = _textAfter.GetComponent<RectTransform>();
                rt.sizeDelta = forVideo ? new Vector2(28f, rt.sizeDelta.y) : new Vector2(100f, rt.sizeDelta.y);
            }
            // Only textBefore decides visibility: an empty textBefore hides both texts, while a
            // non-empty one shows both even when textAfter is empty.
            if(textBefore.Equals(string.Empty)){
                _textBefore.Deactivate();
                _textAfter.Deactivate();
            }
            else{
                _textBefore.Activate();
                _textAfter.Activate();
                _textBefore.text = textBefore;
                _textAfter.text = textAfter;
            }
        }
    }
}
