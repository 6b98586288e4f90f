/*
 * Keeps the player's dublon balance in step with add, subtract and delayed-subtract signals, and
 * saves the player data and reports analytics after each change. The constructor subscribes to the
 * three signals and to level unload. The unload handler removes all four subscriptions. Initialize
 * must run before any signal fires, because the handlers read and write the player model it
 * fetches. When a subtraction would push the balance below zero, the balance stays unchanged and a
 * yes/no popup opens; answering yes opens the bank window.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Adrvertise;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Dublons
{
	public class DublonsManager : IInitializable
	{
		#region Transitions

		/// <summary>
		/// Holds the signals that open the not-enough-dublons popup and the bank window, both
		/// obtained from the windows controller.
		/// </summary>
		public class Transitions
		{
			public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
			public readonly OpenSignal<BankManager> Bank;

			public Transitions( WindowsController window )
			{
				YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
				Bank = window.Window<BankManager>();
			}
		}

		#endregion

		private readonly DublonSignals _signals;
		private readonly UnloadLevel _unloadLevel;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly PlayerManager _playerManager;
		private readonly Transitions _transitions;

		/// <summary>
		/// Player model fetched in Initialize; it stays null until then.
		/// </summary>
		private Save.Models.PlayerJson _player;

		public DublonsManager(
			DublonSignals signals,
			Transitions transitions,
			PlayerManager playerManager,
			UnloadLevel unloadLevel,
			AnalyticsRaft analyticsRaft )
		{
			_signals = signals;
			_unloadLevel = unloadLevel;
			_analyticsRaft = analyticsRaft;
			_transitions = transitions;
			_playerManager = playerManager;

			_signals.DublonAdd.Listen( OnAddDublons );
			_signals.DublonSubtract.Listen( OnSubtractDublons );
			_signals.DublonDelayedSubtract.Listen( OnDelayedSubstractDublons );
			_unloadLevel.Listen( OnUnloadLevel );
		}

		public void Initialize()
		{
			_player = _playerManager.GetPlayerJson();
		}

		private void OnUnloadLevel()
		{
			_signals.DublonAdd.Unlisten( OnAddDublons );
			_signals.DublonSubtract.Unlisten( OnSubtractDublons );
			_signals.DublonDelayedSubtract.Unlisten( OnDelayedSubstractDublons );
			_unloadLevel.Unlisten( OnUnloadLevel );
		}

		private void OnSubtractDublons( int value, Action onEnough, Action onNotEnough, string placement  )
		{
			// For example, a balance of 30 and a cost of 50 give a delta of -20, so the purchase
			// is refused. A balance of 50 and a cost of 50 give 0, which is allowed and leaves the
			// balance at zero.
			var delta = _player.Dublon - value;

			if ( delta < 0 )
			{
				// onNotEnough is optional here, and the popup opens whether or not it is supplied.
				onNotEnough?.Invoke();

				OpenYesNoPopup();

				return;
			}

			// onEnough runs before the new balance is written and saved, so at that moment the
			// player model still holds the old balance.
			onEnough();

			_player.Dublon = delta;

			_analyticsRaft.OnDublonSubstract( placement );

			_playerManager.SaveData();
		}
		
		/// <summary>
		/// The charge happens only if the caller invokes the continuation handed to onEnough. delta
		/// is captured when the signal fires and is written when the continuation runs.
		/// </summary>
		private void OnDelayedSubstractDublons( int value, Action<Action> onEnough, Action onYes, string placement  )
		{
			var delta = _player.Dublon - value;

			// This variant has no not-enough callback; the caller is told only through the popup.
			if ( delta < 0 )
			{
				OpenYesNoPopup();

				return;
			}

			onEnough(()=>
			{
				onYes();

				_player.Dublon = delta;

				_analyticsRaft.OnDublonSubstract( placement );
				// Unlike the immediate subtract, this path also reports the amount spent.
				_analyticsRaft.PlayerSpend20Coins(value);
				_playerManager.SaveData();
			});
		}

		private void OnAddDublons( int value, string placement )
		{
			// Example: a balance of 10 with value 25 gives 35, which is then saved.
			_player.Dublon = _player.Dublon + value;

			_analyticsRaft.OnDublonAdd( placement );

			_playerManager.SaveData();
		}

		private void OpenYesNoPopup()
		{
			// The popup is identified by the uid "NotEnoughDublons", and its yes answer is routed
			// to OpenBank.
			var data = new YesNoPopupManager.Data
{
				Uid = "NotEnoughDublons",
				OnYes = OpenBank
			};
			
			_transitions.YesNoPopup.Fire( data );
		}

		private void OpenBank()
		{
			_transitions.Bank.Fire();
		}
	}
}
