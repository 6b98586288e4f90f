/*
 * Queues short messages and displays them one at a time in a fixed set of screen slots. Show
 * merges a message into the pending list and restarts the ShowElements coroutine. Every 0.2
 * seconds that coroutine takes the oldest pending entry, gives it a free pooled element component,
 * and animates it from the start point to the first empty slot. When a shown element hides, OnHide
 * shifts the remaining elements toward the front slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Components;
using UnityEngine;

namespace Survival.Views {
    public class UIConsoleView : AbstractPanel{

        #region SERIALIZE FIELD
        
        [SerializeField] private Transform[] _points;
        [SerializeField] private List<UIConsoleElementComponent> _elements;
        [SerializeField] private Transform _startPoint;

        #endregion

        #region FIELDS

        private class Element
        {
            public string Icon;
            public string Background;
            public string Message;
            public int Count;
        }
        
        private class Point
        {
            public int Index;
            public Transform transform;
            public UIConsoleElementComponent Element;
        }
        private List<Element> _list = new List<Element>();
        private List<Point> _pointsList = new List<Point>();
        private Coroutine _routine;
        private string _lable;
        
        #endregion

        #region MONOBEHAVIOUR
        
        private void Awake(){
            int index = 0;
            foreach (var p in _points){
                // Slots keep the order of the serialized _points array, so GetFreePoint fills the
                // earliest empty one first.
                _pointsList.Add(new Point(){Index = index, transform = p});
                index++;
            }
        }
        
        #endregion
        
        #region PUBLIC API

        public void SetLable(string lable){
            _lable = lable;
        }
        
        public void Show(string icon, string message, int count, string background) {
            // Entries are merged by message text, so the pending list holds at most one entry per
            // message and SingleOrDefault finds at most one. For example, Show with 2 Wood and
            // then 3 Wood before display leaves a single entry that appears as "5 x Wood".
            var query = _list.SingleOrDefault(f => f.Message == message);
            if (query != null){
                query.Count += count;
            }else{
                _list.Add(new Element(){Icon = icon, Message = message, Count = count, Background = background});
            }

            // Restarting the coroutine resets its 0.2 second wait, so a burst of calls pushes the
            // next display back until the calls pause.
            if (_routine != null)
                StopCoroutine(_routine);
                
            _routine = StartCoroutine(ShowElements());
        }

        #endregion
        
        #region PRIVATE API

        private IEnumerator ShowElements(){
            // The loop keeps polling while entries are pending. If no slot or no pooled component
            // is free, the head entry stays in the list until both are available.
            while (_list.Count > 0){
                yield return new WaitForSeconds(0.2f);
                Point p = GetFreePoint();
                if (p != null){
                    UIConsoleElementComponent item = _elements.Find((f) => f.IsFree);
                    if (item != null){
                        Element e = _list[0];
                        var str = $"{e.Count} x {e.Message}";
                        item.Show(_startPoint.position, e.Icon, str, e.Background, OnHide);
                        item.Move(p.transform.position);
                        _list.RemoveAt(0);
                        p.Element = item;
                    }
                }
            }
            // Cleared at the end so Show only stops a coroutine that is still running.
            _routine = null;
        }

        /// <summary>
        /// Compacts the slots after an element hides. Each free slot is cleared, and the running
        /// count of free slots picks the slot whose element is pulled in and moved to this slot's
        /// position. With three slots where slot 0 frees, slot 0 takes slot 1's element, slot 1
        /// then takes slot 2's, and slot 2 ends the loop when the count reaches three.
        /// </summary>
        private void OnHide() {
            int count = 0;
            foreach (var p in _pointsList){
                if (p.Element == null || p.Element.IsFree){
                    p.Element = null;
                    count++;
                    if (count == _pointsList.Count)
                        return;
                    var p2 = _pointsList[count];
                    if (p2.Element == null)
                        continue;
                    p.Element = p2.Element;
                    p.Element.Move(p.transform.position);
                    p2.Element = null;
                }
            }
            
        }

        /// <summary>
        /// A slot counts as free only when its Element reference is null, which OnHide sets once an
        /// element has hidden.
        /// </summary>
        private Point GetFreePoint(){
            return _pointsList.Find(f => f.Element == null);
        }

        #endregion
        
    }
}
