/*
 * Queues amount strings and shows them one at a time on a fixed pool of Text objects, with 0.35
 * seconds between reveals. Show adds to the queue and starts the coroutine if none is running.
 * Unlisten stops it and hides every Text, and Listen resumes any leftover queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIExpiriencePanel : MonoBehaviour
    {
        [SerializeField] private Text[] _objects;

        private Coroutine _routine;
        private List<string> _list = new List<string>();

        public void Show(string amount)
        {
            // Unity cannot start a coroutine on an inactive object, so an amount sent while the
            // panel is hidden is dropped.
            if(!gameObject.activeInHierarchy) return;
            
            _list.Add(amount);
            if (_routine != null) return;
            _routine = StartCoroutine(ShowElement());
        }

        private IEnumerator ShowElement()
        {
            while (_list.Count > 0)
            {
                // If all Texts are active, nothing is dequeued and the loop retries after the
                // wait.
                var obj = _objects.FirstOrDefault(f => f.gameObject.activeSelf == false);
                if (obj != null)
                {
                    obj.text = _list[0];
                    obj.gameObject.SetActive(true);
                    _list.RemoveAt(0);
                }
                yield return new WaitForSeconds(.35f);
            }
            _routine = null;
        }

        public void Listen()
        {
            if (_list.Count == 0) return;
            _routine = StartCoroutine(ShowElement());
        }

        public void Unlisten()
        {
            if(_routine != null) StopCoroutine(_routine);
            _routine = null;
            foreach (var item in _objects) item.gameObject.SetActive(false);
        }
    }
}
