/*
 * Installer asset, created from the asset menu, that binds three serialized assets as injectable
 * instances: the item table, the extendable backpack settings and the map location event settings.
 * Any class in the container can then request them by type.
 */
using Survival.Drag;
using Survival.MapEvents;

using Things.Models;

using UnityEngine;
using Zenject;

namespace Installers
{
	[CreateAssetMenu(menuName = "Game Data/GameDataInstaller", fileName = "GameDataInstaller")]
	public class GameDataInstaller : ScriptableObjectInstaller
	{
		[SerializeField]
		private Items _items;

		[SerializeField]
		private ExtendableBackpackSettings _settings;
		[Header("-----Map-----")]
		[SerializeField]
		private LocationEventsSetting _eventsSetting;

		public override void InstallBindings()
		{
			Container.BindInstance(_items);
			Container.BindInstance(_eventsSetting);
			Container.BindInstance(_settings);
		}
	}
}
