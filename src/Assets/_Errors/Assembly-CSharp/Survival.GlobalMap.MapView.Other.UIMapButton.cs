/*
 * Clickable map element driven by Unity's mouse events on its collider. It shrinks slightly while
 * pressed if any click callback is set, and on release it calls every callback registered through
 * the Listen overloads, unless the pointer moved far enough to count as a drag. A separate press
 * callback is told about press and release.
 */
using System;
using Index = Survival.Islands.Data.Index;
using DG.Tweening;
using Survival.Islands.Data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.GlobalMap.MapView.Other
{
	[RequireComponent(typeof(BoxCollider2D))]
	public class UIMapButton : MonoBehaviour
	{
		protected Action _callback;

		protected Action<string> _callbackWithUid;

		protected Action<Index> _callbackWithIndex;

		protected Action<int> _callbackWithId;

		protected string _uid;

		protected int _id;

		protected Index _index;

		protected float _beginScale;

		protected Action<bool> _press = a => { };

		protected const float PRESS_TIME = 0.3f;

		private Vector3 _clickPoint;

		/// <summary>
		/// Each overload sets only its own callback and leaves the others, so several can be active
		/// and all fire on one click; Unlisten clears them all.
		/// </summary>
		public virtual void Listen(Action click)
		{
			_callback = click;
		}

		public virtual void Listen(Action<string> click, string uid)
		{
			_callbackWithUid = click;
			_uid = uid;
		}

		public virtual void Listen(Action<Index> click, Index index)
		{
			_callbackWithIndex = click;
			_index = index;
		}

		public virtual void Listen(Action<int> click, int uid)
		{
			_callbackWithId = click;
			_id = uid;
		}

		public virtual void Listen(Action click, Action<bool> press)
		{
			_callback = click;
			_press = press;
		}

		public virtual void Unlisten()
		{
			_callback = null;
			_callbackWithId = null;
			_callbackWithIndex = null;
			_callbackWithUid = null;
			_press = a => { };
		}

		private void OnMouseDown()
		{
			_press.Invoke(true);
			// The starting scale is recorded so release can go back to it. Only x is read, and it
			// is used for all three axes.
			_beginScale = transform.localScale.x;
			if (IsListen())
				transform.DOScale(_beginScale * 0.95f, PRESS_TIME);
			_clickPoint = Input.mousePosition;
		}

		private void OnMouseUp()
		{
			_press.Invoke(false);
			// The scale-back animation runs whether or not the click then counts.
			if (IsListen())
				transform.DOScale(_beginScale, PRESS_TIME).OnComplete(OnPointerClick);
			// A release more than 15 pixels from the press point counts as a drag, and no callback
			// fires.
			if (Mathf.Abs((_clickPoint - Input.mousePosition).magnitude) > 15)
			{
				return;
			}

			Click();
		}

		private bool IsListen()
		{
			return _callback != null || _callbackWithUid != null || _callbackWithId != null || _callbackWithIndex != null;
		}

		/// <summary>
		/// Calls the callbacks in a fixed order (plain, uid, id, index), passing the value stored
		/// by the matching Listen call.
		/// </summary>
		private void Click()
		{
			if (_callback != null)
				_callback();
			if (_callbackWithUid != null)
				_callbackWithUid(_uid);
			if (_callbackWithId != null)
				_callbackWithId(_id);
			if (_callbackWithIndex != null)
				_callbackWithIndex(_index);
		}

		private void OnPointerClick()
		{
		}
	}
}
