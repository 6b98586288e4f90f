/*
 * Places the construction tied to a selected hammer-type build item, taken either from the
 * inventory or from a craft request. IsActual finds the construction, casts from the camera onto a
 * horizontal plane and shows a preview when the target point lies in range; the preview reports
 * the icon and whether placement is possible. Press animates the arms, and Release either confirms
 * placement through the preview, consuming the item and saving the player, or cancels and calls
 * the craft caller's cancel action. Craft callbacks stay set until ResetActions clears them on
 * either outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Model;
using Construct.Replace;
using Containers.Controllers;
using Containers.Models;
using Installers;
using Observer;
using Other;
using Statistics.Signals;
using Things.Enums;
using Things.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;

namespace Survival.Activities
{
	public class Build : AudioActivity, IActivityLerp
	{
		private readonly Constructions _constructions;
		private readonly BuilderPreviewManager _preview;
		private readonly StackContainer _container;
		private readonly Arms _arms;
		private readonly HorizontalPlane _plane;
		private readonly StatisticsInc _statisticsInc;
		private readonly Transform _transform;
		private readonly ResetBuilding _onResetBuilding;
		private readonly PlayerManager _playerManager;
		private readonly Coordinates _coordinates;
		private readonly PlayerLookAt _lookAt;
		private readonly LockInput _lockInput;
		private readonly Stations _stations;

		private Construction _construction;
		private bool _use;
		private string _icon;
		private bool _isCheck;
		private Cell _selected;
		/// <summary>
		/// Craft request callbacks, no-ops by default, so Release can call them in every case.
		/// </summary>
		private Action _onBuild = () => { };
		private Action _onCancel = () => { };
		/// <summary>
		/// While true the selection came from a craft request, and IsActual does not overwrite it
		/// with the inventory selection.
		/// </summary>
		private bool _isCraft;

		public Build(
			StackContainer container,
			Constructions constructions,
			BuilderPreviewManager preview,
			Arms arms,
			Signals.Swimming onSwimming,
			HorizontalPlane plane,
			StatisticsInc statisticsInc,
			PlayerLookAt lookAt,
			LockInput lockInput,
			Stations stations,
			ResetBuilding onResetBuilding,
			PlayerManager playerManager,
			AudioPlayer audioPlayer,
			CraftBuilding craftBuilding,
			ArmsData armsData) : base(armsData, audioPlayer)
		{
			_container = container;
			_constructions = constructions;
			_preview = preview;
			_arms = arms;
			_plane = plane;
			_statisticsInc = statisticsInc;
			_lookAt = lookAt;
			_lockInput = lockInput;
			_stations = stations;
			_onResetBuilding = onResetBuilding;
			_playerManager = playerManager;
			_transform = Camera.main.transform;
			onSwimming.Listen(b =>
			{
				// Entering water hides the preview.
				if (b) _preview.Hide();
			});

			craftBuilding.Listen(OnCraftBuilding);
		}

		private void OnCraftBuilding(Cell cell, Action onBuild, Action onCancel)
		{
			_selected = cell;
			_onBuild = onBuild;
			_onCancel = onCancel;
			_arms.SetCraft(cell);
			// A null cell leaves craft mode.
			_isCraft = cell != null;
		}

		public string Icon { get { return _icon; } }

		public int Priority { get { return 650; } }

		public bool IsActual(ScreenState state)
		{
			if (state != ScreenState.Game)
			{
				// Leaving the game screen hides the preview so it does not stay over menus.
				_preview.Hide();
				return false;
			}

			if (!_isCraft)
			{
				_selected = _container.Selected();
			}
			
			var building = _selected != null && _selected.Thing != null && (_selected.Thing.Use == Things.Enums.ThingUse.Hammer || _selected.Thing.Use == Things.Enums.ThingUse.MetalHammer) && _selected.Thing.Kind == Things.Enums.ThingClass.Build;
			
			if (building)
			{
				// A build item with an empty element has no construction to place.
				if (_selected.Thing.OnBuild.Element == string.Empty) return false;
				_construction = _constructions.Find(_selected.Thing.OnBuild.Element);
				var r = Vector3.zero;
				var p = _transform.position;
				if (_plane.Cast(_transform.position, _transform.rotation, out r))
				{
					// Height is flattened so only horizontal distance counts: a point 5 units away
					// is rejected, and so is one closer than 0.4.
					p.y = r.y;
					var d = Vector3.Distance(p, r);
					if (d < 0.4f || d > 4f)
					{
						_preview.Hide();
						return false;
					}
					
					// Show fills _icon and _isCheck, which Icon and Check return.
					_preview.Show(_transform.position, r, _construction, out _icon, out _isCheck);
					_arms.Draw(_selected.Thing.Uid, _selected.Thing.Use);
					UpdateAudioData(_selected.Thing.Use.ToString());
					return true;
				}
				_preview.Hide();
				return false;
			}
			_preview.Hide();
			return false;
		}

		public void Act()
		{
			Press();
		}

		public bool Check() { return _isCheck; }

		public bool IsUse() { return _use; }

		public float Press()
		{
			_use = true;
			if (_selected.Thing != null)
			{
				_arms.Use(_selected.Thing.Use, () => {});
			}
			return 0.0f;
		}

		public void Release()
		{
			_use = false;
			
			// A refused placement cancels the whole build: the selection, the arms and the craft
			// request.
			if (!_preview.Accept())
			{
				_container.Deselect();
				_onResetBuilding.Fire();
				_arms.Disable();
				_onCancel();
				ResetActions();
				return;
			}
			
			PlayRandomActionAudio();
			
			// For a bonfire or a station, input is locked and the view turns for 0.8 seconds
			// toward the placed object, aimed just below eye level.
			if (_selected.Thing.Uid.Uid == "Bonfire" || _stations.List.FindIndex(s => s.Uid == _selected.Thing.Uid.Uid) != -1)
			{
				var pos = _preview.View.transform.position;
				var look = new Vector3(pos.x, _transform.position.y - 0.1f, pos.z);
				var time = 0.8f;
				_lockInput.Fire(time);
				_lookAt.Fire(look, time);
			}
			
			_statisticsInc.Fire("build.item." + _selected.Thing.Uid.Uid);
			// Craft placements remove nothing from the container; inventory placements consume the
			// item.
			if (!_isCraft)
			{
				_container.Remove(_selected.Thing.Uid);
			}
			_onBuild();
			ResetActions();
			// Player state is saved after each successful placement.
			_playerManager.Save();
		}

		private void ResetActions()
		{
			_onBuild = () => { };
			_onCancel = () => { };
			_arms.SetCraft(null);
			_isCraft = false;
		}

		public void NotActual()
		{
			_use = false;
		}
	}
}
