/*
 * Shows a loading overlay while a scene loads and hides it when the load completes. Run moves the
 * overlay onto the current HUD above its siblings and resets its transform before activating it;
 * LoadLevel waits on the async operation, then calls Stop. If the app resumes while the overlay is
 * visible, it is hidden after 12 seconds.
 */
using System.Collections;
using Acme.Gui;
using Survival.Views;
using UnityEngine;
using LoadLevelManager;
using Zenject;

namespace Other
{
    public class Loading : MonoBehaviour
    {
        [Inject]
        private LevelManager _levelManager;
        
        public void LoadScene(string name)
        {
            Run();
            StartCoroutine(LoadLevel(name));
        }

        private IEnumerator LoadLevel(string name)
        {
            AsyncOperation async = _levelManager.LoadAsyncScene(name);
            yield return async;
            Stop();
        }

        public void Run()
        {
            SetCurrentCanvas();
            // Scale and position are reset after reparenting so the overlay sits at its new
            // parent's origin.
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
        }

        public void Stop()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }

        private void SetCurrentCanvas()
        {
            var defaultHud = FindObjectOfType<UIHudInterface>();
            var temporaryHud = FindObjectOfType<UIHudController>();
            var miniGameHud = FindObjectOfType<HudPanelView>();
		
            // The temporary HUD is used only when a mini-game HUD also exists; otherwise a default
            // HUD must be present.
            if (temporaryHud && miniGameHud)
            {
                transform.SetParent(temporaryHud.transform);
            }
            else
            {
                transform.SetParent(defaultHud.transform);
            }

            transform.SetAsLastSibling();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("********************* APP PAUSE = " + pauseStatus);
            if (!pauseStatus && gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                StartCoroutine(OnStop());
            }
        }

        private IEnumerator OnStop()
        {
            yield return new WaitForSeconds(12);
            Stop();
        }
    }
}
