using Acme.Gui;
using UnityEngine;
using Zenject;

namespace DefaultNamespace
{
    public class AdvertiseSplash : MonoBehaviour
    {
        private bool _show;
        
        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        public void Show()
        {
            SetParent();
            gameObject.SetActive(true);
            _show = true;
            
            Debug.Log("************* SHOW SPLASH ***************");
        }
        
        private void SetParent()
        {
            Transform currentParent = transform;
            
            UIHudController hud = FindObjectOfType<UIHudController>();

            if (hud == null)
            {
                Canvas canvas = FindObjectOfType<Canvas>();

                if (canvas != null)
                {
                    currentParent = canvas.transform;
                }
            }
            else
            {
                currentParent = hud.transform;
            }

            transform.parent = currentParent;
            transform.SetAsLastSibling();
            
            transform.localScale = new Vector3(1f, 1f, 1f);
            transform.localPosition = Vector3.zero;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _show = false;
            
            ProjectContext project = FindObjectOfType<ProjectContext>();

            if (project != null)
            {
                transform.parent = project.transform;
            }
            Debug.Log("************* HIDE SPLASH ***************");
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if(hasFocus && _show)
                Hide();
        }
    }
}
