/*
 * Tracks which map regions the radar has already started on, stored as a list of region numbers
 * under its own save key. Zenject calls Initialize, which loads that list or starts an empty one.
 * Region names come in as strings with a number after a dot, and only that number is used. Opening
 * a region is passed to analytics and to the global map manager. Checking a region marks it as
 * started the first time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap
{
	public class RadarManager : IInitializable
	{
		private readonly string RADAR_MANAGER_KEY = "RadarManager.Data";

		private readonly IDataService _dataService;
		private readonly GlobalMapManager _mapManager;
		private readonly AnalyticsRaft _analyticsRaft;

		private DataJson _data;

		public RadarManager(IDataService dataService, GlobalMapManager mapManager, AnalyticsRaft analyticsRaft)
		{
			_dataService = dataService;
			_mapManager = mapManager;
			_analyticsRaft = analyticsRaft;
		}

		public void Initialize()
		{
			Load();
		}

		public void SetRegionOpen(string region)
		{
			int iRegion = GetNumFromString(region);
			_analyticsRaft.OpenLocation(iRegion);
			_mapManager.SetRegionOpen(iRegion);
		}

		/// <summary>
		/// Works as check-and-mark: the first call for a region returns false and records it, and
		/// every later call returns true. For "Region.3", the first call stores 3 and saves.
		/// </summary>
		public bool RegionInProgress(string region)
		{
			int iRegion = GetNumFromString(region);

			return RegionInProgress(iRegion);
		}

		private bool RegionInProgress(int region)
		{
			if (IsRegionInProgress(region))
			{
				return true;
			}

			// Saving right after the add keeps the mark across restarts, so a region reports false
			// only once per save file.
			_data.RegionsInProgress.Add(region);
			Save();

			return false;
		}

		/// <summary>
		/// Takes the part after the first dot, so "Region.3" becomes 3. int.Parse throws if there
		/// is no dot or the part is not a whole number.
		/// </summary>
		private int GetNumFromString(string region)
		{
			return int.Parse(region.Split('.')[1]);
		}

		private bool IsRegionInProgress(int region)
		{
			return _data.RegionsInProgress.Any(a => a == region);
		}

		private void Save()
		{
			_dataService.SetObject(RADAR_MANAGER_KEY, _data);
		}

		private void Load()
		{
			if (_dataService.Has(RADAR_MANAGER_KEY))
			{
				_data = _dataService.GetObject<DataJson>(RADAR_MANAGER_KEY);
			}
			else
			{
				_data = new DataJson
				{
					RegionsInProgress = new List<int>()
				};
			}
		}

		[Serializable]
		private class DataJson
		{
			public List<int> RegionsInProgress;
		}
	}
}
