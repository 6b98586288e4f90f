using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
	/// <summary>
	/// Asset that lists, for each anchor Uid, the requirements attached to it.
	/// </summary>
	[CreateAssetMenu(menuName = "Islands/AnchorRequired", fileName = "AnchorRequired")]
	public class AnchorRequired: DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField] private List<AnchorRequiredModel> _anchors = null;
		
		
        /// <summary>
        /// Returns the first entry whose Uid equals the anchor, or null when there is none.
        /// </summary>
        public AnchorRequiredModel GetRequirements(int anchor)
        {
            return _anchors.Find(a => a.Uid == anchor);
        }

	    public override void Clear()
	    {
		    _anchors.Clear();
	    }
    }

    [System.Serializable]
    public class AnchorRequiredModel
    {
        public int Uid;
 
		public List<Requirement> Requirements;
 
        /// <summary>
        /// One requirement, counted by Count. The two flags are set per entry in the asset.
        /// </summary>
        [System.Serializable]
		public class Requirement
		{
			public string Uid;
			
			public bool IsConstructions;
			public bool IsCost;

			public int Count;
		}
    }
}
