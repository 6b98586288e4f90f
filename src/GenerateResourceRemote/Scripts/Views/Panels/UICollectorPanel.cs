/*
 * Drives a collector station panel: the shared station listen logic plus one reward-video button
 * per extra output cell. Listen wires each video button to report its own cell index.
 * ShowButtonsOpenCells then picks, for each slot that Available marks as not yet opened, one of
 * three variants: the video button, a no-video marker or a no-internet marker. OpenCraftWindow
 * ignores the recipe and clears and shows every output cell.
 */
using System;
using Acme.Helpers;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UICollectorPanel : UIStationAbstractPanel
    {
        [SerializeField] private UISimpleButton[] _videos;
        [SerializeField] private GameObject[] _noInternetMedium;
        [SerializeField] private GameObject[] _noVideo;
        
        /// <summary>
        /// There is one flag per extra cell. Every index up to _videos.Length is read, so _videos,
        /// _noInternetMedium and _noVideo must have the same length, and it must not exceed 2.
        /// </summary>
        private readonly bool[] _available = new bool[2];
        public bool[] Available => _available;

        public override void ContainerRegister()
        {
            // OpenCraftWindow looks this container up by the same "Output" key.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string headerLable, Action onCollect, Action onVideo, Action<int> onOpenCell, UIDragItem dragItem)
        {
            Listen(headerLable, onCollect, dragItem, onVideo);
            
            var i = 0;
            foreach (var item in _videos)
            {
                // i lives outside the loop and keeps changing, so each lambda needs its own copy.
                // Without k, every button would report the final count.
                var k = i;
                // Opacity and scale go back to 1 before the button is activated. Each button must
                // carry a CanvasGroup, or this line throws.
                item.GetComponent<CanvasGroup>().alpha = 1f;
                item.transform.localScale = new Vector3(1f,1f,1f);
                item.Listen(()=>
                {
                    onOpenCell(k);
                });
                item.Activate();
                
                i++;
            }
        }

        private void OnEnable()
        {
            Debug.Log("[UICollectorPanel] <color=red>Active</color>");
        }

        public override void Unlisten()
        {
            Debug.Log("[UICollectorPanel] <color=red>Unlisten</color>");
            
            base.Unlisten();
            foreach (var item in _videos)
            {
                item.Unlisten();
            }
        }

        public void ShowButtonsOpenCells(bool show, bool noInternet)
        {
            // Every variant is turned off first, so afterwards each slot shows at most one of the
            // three.
            for (var i = 0; i < _videos.Length; i++)
            {
                _videos[i].gameObject.SetActive(false);
                _noInternetMedium[i].gameObject.SetActive(false);
                _noVideo[i].gameObject.SetActive(false);
            }
            
            // Example: noInternet false, show true and Available {true, false} show nothing in
            // slot 0 and the video button in slot 1.
            if (!noInternet)
            {
                for (var i = 0; i < _videos.Length; i++)
                {
                    if (show)
                    {
                        _videos[i].gameObject.SetActive(!Available[i]);
                    }
                    else
                    {
                        _noVideo[i].gameObject.SetActive(!Available[i]);
                    }
                }
            }
            else
            {
                for (var i = 0; i < _videos.Length; i++)
                {
                    _noInternetMedium[i].gameObject.SetActive(!Available[i]);
                }
            }
        }
        
        public override void OpenCraftWindow(StationRecipe reciept)
        {
            var container = GetConteiner("Output");
            
            // Each cell is cleared and shown, whether or not a recipe is given.
            for (var i = 0; i < container.Cells.Length; i++)
            {
                var cell = container.Cells[i];
                cell.Clear();
                cell.gameObject.SetActive(true);
            }
        }
    }
}
