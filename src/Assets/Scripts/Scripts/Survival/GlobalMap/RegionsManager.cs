/*
 * Finds the map regions the player can discover next: regions that are not open yet but can be
 * reached in one anchor-to-anchor step from an anchor in an open region. It goes through the
 * journey manager's open regions, the islands system's anchors per region and the anchors trip
 * graph.
 */
using System.Collections.Generic;
using Survival.GlobalMap.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap
{
	public class RegionsManager
	{
		private readonly AnchorsTrip _anchorsTrip;
		private readonly JourneyManager _journeyManager;
		private readonly IslandsSystem _islandsSystem;

		public RegionsManager(AnchorsTrip anchorsTrip, JourneyManager journeyManager, IslandsSystem islandsSystem)
		{
			_anchorsTrip = anchorsTrip;
			_journeyManager = journeyManager;
			_islandsSystem = islandsSystem;
		}

		public List<int> GetAvailableForDiscover()
		{
			List<int> availableRegions = new List<int>();
			List<int> discoveredRegions = _journeyManager.GetOpenRegions();

			foreach (int discoveredRegion in discoveredRegions)
			{
				List<int> anchors = _islandsSystem.GetAnchorsFromRegion(discoveredRegion);
				foreach (int anchor in anchors)
				{
					List<int> nextAnchors = _anchorsTrip.GetNextAnchors(anchor);

					foreach (int nextAnchor in nextAnchors)
					{
						int region = _islandsSystem.GetRegion(nextAnchor);

						// Open regions and regions already collected are skipped, so each region
						// appears once, in the order first reached. For example, with region 1
						// open and its anchors leading to anchors in regions 1, 2 and 2, the
						// result is [2].
						if (discoveredRegions.Contains(region))
						{
							continue;
						}

						if (availableRegions.Contains(region))
						{
							continue;
						}

						availableRegions.Add(region);
					}
				}
			}

			return availableRegions;
		}
	}
}
