/*
 * Holds anchor-to-anchor trips as an asset and treats them as a graph. A trip can be walked
 * backwards as well as forwards. GetTrace finds a route between two anchors depth-first, and
 * GetTime adds up the leg times along such a route. GetNextAnchors gives neighbours for one anchor
 * or for a set of anchors.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/AnchorsTrip", fileName = "AnchorsTrip")]
    public class AnchorsTrip : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField] private List<AnchorsTripModel> _anchors = null;
        
        /// <summary>
        /// Depth-first search that uses beHere as the shared visited list. Only the outer call,
        /// whose anchor is beHere[0], puts from at the front of the route. Each deeper frame adds
        /// its own neighbour on the way back. With trips 1→2 and 2→3, GetTrace(1, 3) gives [1, 2,
        /// 3]. The route returned is the first one found, which is not always the shortest, and
        /// null means to cannot be reached.
        /// </summary>
        public List<int> GetTrace(int from, int to, List<int> beHere = null)
        {
            List<int> next = GetNextAnchors(from);
            if (beHere == null) beHere = new List<int>();
            beHere.Add(from);
            
            if (next.Contains(to))
            {
                var r = new List<int> {to};
                if (beHere[0] == from) r.Insert(0, from);
                return r;
            }
            else
            {
                foreach (int n in next)
                {
                    if (beHere.Contains(n)) continue;
                    var result =  GetTrace(n, to, beHere);
                    if (result == null) continue;
                    
                    result.Insert(0, n);
                    if (beHere[0] == from) result.Insert(0, from);
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// For trips 1→2 taking 5 and 2→3 taking 7, the route is [1, 2, 3], the leg times are [5,
        /// 7] and the result is 12.
        /// </summary>
        public int GetTime(int from, int to)
        {
            List<int> trace = GetTrace(from, to, null);
            return GetTime(trace).Sum();
        }

        /// <summary>
        /// Gives one time per consecutive pair in the route, so the list has one entry fewer than
        /// the route.
        /// </summary>
        public List<int> GetTime(List<int> trace)
        {
            var l = new List<int>();
          
            for (int i = 0; i < trace.Count - 1; i++)
            {
                int time = GetNextTrips(trace[i]).Find(t => t.To == trace[i + 1]).Time;
                l.Add(time);
            }

            return l;
        }

        public List<int> GetNextAnchors(int anchor)
        {
            var anchors = new List<int>();
            var trips = GetNextTrips(anchor);
            
            foreach (var trip in trips)
            {
                anchors.Add(trip.To);
            }

            return anchors;
        }
        
        /// <summary>
        /// Merges the neighbours of all the given anchors without duplicates, in the order they are
        /// first seen.
        /// </summary>
        public List<int> GetNextAnchors(List<int> anchors)
        {
            var result = new List<int>();
            foreach (int anchor in anchors)
            {
                var anch = GetNextAnchors(anchor);
                foreach (int a in anch)
                {
                    if (!result.Contains(a))
                        result.Add(a);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Only the first entry that leads into the anchor is reversed into a backward trip. After
        /// it come all entries that start at the anchor.
        /// </summary>
        private List<AnchorsTripModel> GetNextTrips(int anchor)
        {
            var trips = new List<AnchorsTripModel>();

            var reverse = _anchors.Find(a => a.To == anchor);
            if (reverse != null)
            {
                trips.Add(new AnchorsTripModel
                {
                    Anchor = reverse.To,
                    To = reverse.Anchor,
                    Time = reverse.Time,
                });
            }
            
            trips.AddRange(_anchors.FindAll(a => a.Anchor == anchor));
            return trips;
        }

        /// <summary>
        /// Assumes anchors are numbered 1 up to the To of the last entry. It logs each anchor's
        /// neighbours, then the route and time for each pair i and count - i + 1.
        /// </summary>
        public void Test()
        {
            int count = _anchors.Last().To;
            Debug.LogFormat("Testing AnchorsTrip class. Get MAX = {0}\n", count);
            
            Debug.LogFormat("\t.GetNextTrips()\n");
            for (int i = 1; i <= count; i++)
            {
                List<int> test = GetNextAnchors(i);
                string s = string.Empty;
                
                foreach (int item in test)
                {
                    s += " " + item;
                }
                
                Debug.LogFormat("\t\tFrom {0}\tto:{1}\n", i, s);
            }
            
            Debug.LogFormat("\t.GetTripTrace()\n");
            for (int i = 1; i <= count; i++)
            {
                int to = count - i + 1;
                if (i == to) continue;
                List<int> test = GetTrace(i, to, null);
                string s = string.Empty;

                foreach (int item in test)
                {
                    s += "." + item;
                }

                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttrace:{2}\n", i, to, s);
            }

            Debug.LogFormat("\t.GetTripTime()\n");
            for (int i = 1; i <= count; i++)
            {
                int to = count - i + 1;
                if (i == to) continue;
                int test = GetTime(i, to);

                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttime:{2}\n", i, to, test);
            }
        }

	    public override void Clear()
	    {
		    _anchors.Clear();
	    }
    }

    [System.Serializable]
    public class AnchorsTripModel
    {
        [HideInInspector] public string Header;

        public int Anchor;
        public int To;

        public int Time;
    }
}
