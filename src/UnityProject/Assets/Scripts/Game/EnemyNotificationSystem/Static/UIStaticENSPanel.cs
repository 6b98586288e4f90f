/*
 * Panel view for the nearest-enemy marker. Its single button forwards taps to the callback
 * registered in Listen, the icon image is set by name through UISupport, and Show toggles the
 * whole game object.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace EnemyNotificationSystem.Static
{
	public class UIStaticENSPanel : AbstractPanel
	{
		[SerializeField]
		private Image _icon;

		[SerializeField]
		private UISimpleButton _button;

		public bool IsActive
		{
			get
			{
				// activeSelf reflects the last Show call even when a parent object is inactive.
				return gameObject.activeSelf;
			}
		}

		public void Listen( Action onLookAt )
		{
			_button.Listen( onLookAt );
		}

		public override void Unlisten()
		{
			_button.Unlisten();
		}
		
		public void SetIcon(string icon)
		{
			UISupport.SetSprite( _icon, icon );
		}

		public void Show( bool cond )
		{
			gameObject.SetActive( cond );
		}
	}
}
