/*
 * Shows a HUD panel with the icon of the enemy nearest the player; tapping it turns the view
 * toward that enemy. Enemies are added to two parallel lists on the create signal and removed on
 * the destroy signal, where kill statistics are also counted. Each Step recomputes squared
 * distances, drops entries whose enemy or object is gone, and picks the smallest distance. It
 * changes the icon only when the nearest enemy changes. Attach must run before enemies are added,
 * because distances are measured from the player transform it looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Adrvertise;
using InteractableInterface.Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Zenject;
using UnityEngine;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Acme.Gui.Abstractions;

namespace EnemyNotificationSystem.Static
{
	public class StaticENSManager : IHud, IStepable, IPanel
	{
		public string Uid
		{
			get { return "StaticENSManager"; }
		}

		public bool IsPaused
		{
			get { return false; }
		}

		private readonly UIStaticENSPanel _panel;
		private readonly PlayerLookAt _onLookAt;
		private readonly LockInput _lockInput;
		private readonly EnemyCreate _onCreate;
		private readonly EnemyDestroy _onDestroy;
		private readonly UpdateInterfaceTree _updateTree;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly StatisticsInc _statisticsInc;
		
		/// <summary>
		/// _enemyList and _enemyDistances stay index-aligned: distance i always belongs to enemy i,
		/// and every add or remove touches both lists.
		/// </summary>
		private List<IEnemyManager> _enemyList;
		private List<float> _enemyDistances;
		/// <summary>
		/// Last enemy whose icon was shown. It is compared by reference so the icon is set only
		/// when the nearest enemy changes.
		/// </summary>
		private IEnemyManager _nearest;
		private Transform _player;
		
		private ScreenState _screenState;

		public StaticENSManager(
			UIStaticENSPanel panel,
			PlayerLookAt onLookAt,
			LockInput lockInput,
			EnemyCreate onCreate,
			EnemyDestroy onDestroy,
			StatisticsInc statisticsInc,
			UpdateInterfaceTree updateTree, 
			AnalyticsRaft analyticsRaft)
		{
			_panel = panel;
			_onLookAt = onLookAt;
			_lockInput = lockInput;
			_onCreate = onCreate;
			_onDestroy = onDestroy;
			_statisticsInc = statisticsInc;
			_updateTree = updateTree;
			_analyticsRaft = analyticsRaft;

			_screenState = ScreenState.None;
			
			_enemyList = new List<IEnemyManager>();
			_enemyDistances = new List<float>();
		}

		#region ENS

		public void Attach( Transform parent )
		{
			_panel.Attach( parent );
			_panel.transform.SetAsLastSibling();
			
			// The player is the first Movement component found in the scene, and GetSqrDistance
			// measures from its transform.
			_player = GameObject.FindObjectOfType<Movement>().transform;
		}

		public void Detach()
		{
			_panel.Detach();
		}

		public void Listen()
		{
			_panel.Listen( OnLookAt );
			_onCreate.Listen( OnCreate );
			_onDestroy.Listen( OnDestroy );
		}

		public void Unlisten()
		{
			_panel.Unlisten();

			// The listener-count guards skip Unlisten when nothing is subscribed. A
			// ZenjectException on the destroy signal is logged and swallowed.
			if ( _onCreate.NumListeners > 0 )
				_onCreate.Unlisten( OnCreate );

			try
			{
				if ( _onDestroy.NumListeners > 0 )
					_onDestroy.Unlisten( OnDestroy );
			}
			catch ( ZenjectException )
			{
				Debug.Log( "zenject exception on ONDESTROY.Unlisten" );
			}
		}

		public void Step()
		{
			// With no tracked enemies the panel is hidden and no distances are computed.
			if ( _enemyList.Count < 1 )
			{
				if ( _panel.IsActive )
					_panel.Show( false );
				return;
			}
			
			// Pruning runs before the search, so enemies that were removed from the scene are
			// never picked.
			RefreshList();
			
			var nearest = FindNearest();
			
			// FindNearest returns null when pruning has emptied the lists.
			if ( nearest == null )
			{
				if ( _panel.IsActive )
					_panel.Show( false );
				return;
			}

			if ( _nearest != nearest )
				RefreshNearest( nearest );

			// The interface tree update fires only when the panel turns visible, not on every
			// step.
			if ( _panel.IsActive == false )
			{
				_panel.Show( true );
				_updateTree.Fire();
			}
		}

		private void OnLookAt()
		{
			if ( _nearest == null )
				return;
			
			var enemy = _nearest.GetObject.transform;

			if ( enemy )
			{
				// Input is locked for the same 0.1 seconds that is passed to the look-at signal.
				float delay = 0.1f;

				_lockInput.Fire( delay );
				_onLookAt.Fire( enemy.position, delay );
			}

			// The statistic is counted even when the enemy transform check fails.
			_statisticsInc.Fire( "interface.enemy." + _nearest.GetUid );
			
		}

		private IEnemyManager FindNearest()
		{
			// Example: distances [9, 4, 16] give index 1. With an empty list the index stays 0 and
			// the bounds check below returns null.
			int index = 0;

			for ( int i = 1; i < _enemyDistances.Count; i++ )
			{
				if ( _enemyDistances[i] < _enemyDistances[index] )
					index = i;
			}

			return index >= _enemyList.Count ? null : _enemyList[index];
		}

		private void RefreshNearest( IEnemyManager manager )
		{
			_nearest = manager;
			_panel.SetIcon( manager.GetModel.MarkerIcon );
		}

		private void OnCreate( IEnemyManager manager )
		{
			_enemyList.Add( manager );
			// The distance is stored at once so the lists stay aligned before the next Step.
			_enemyDistances.Add( GetSqrDistance(manager) );
		}

		private void OnDestroy( IEnemyManager manager )
		{
			// Killing the enemy with truncated uid "SpiderTutorial.1" also sends a tutorial
			// analytics event.
			if ( manager.GetTruncateUid == "SpiderTutorial.1" )
				_analyticsRaft.OnTutorialEvent( "island.spider.killed" );
			
			_statisticsInc.Fire("player.kill." + manager.GetTruncateUid);
			_statisticsInc.Fire("player.enemyKills");
			
			// The index is found before removal so the matching distance slot can be removed as
			// well.
			int index = _enemyList.FindIndex( i => i == manager );

			_enemyList.Remove( manager );
			
			if ( index >= 0 && index < _enemyDistances.Count )
				_enemyDistances.RemoveAt( index );
		}

		private void RefreshList()
		{
			// Walks backward so that RemoveAt does not shift indices still to be visited.
			for ( int i = _enemyDistances.Count - 1; i >= 0; i-- )
			{
				if (_enemyList[i] != null && _enemyList[i].GetObject != null)
					_enemyDistances[i] = GetSqrDistance( _enemyList[i] );
				else
				{
					_enemyDistances.RemoveAt( i );
					_enemyList.RemoveAt( i );
				}
			}
		}
		
		private float GetSqrDistance( IEnemyManager manager )
		{
			// The squared distance avoids a square root and orders enemies the same way the true
			// distance would.
			return Vector3.SqrMagnitude( manager.GetObject.transform.position - _player.position );
		}

		#endregion
	}
}
