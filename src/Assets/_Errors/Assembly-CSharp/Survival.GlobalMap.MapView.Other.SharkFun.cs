/*
 * Moves the object through the listed points in a loop at a steady 35 units per second, using
 * DOTween. It turns toward each point over 0.8 seconds, and each finished move starts the next.
 */
using DG.Tweening;
using UnityEngine;
using DG.Tweening;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	public class SharkFun : MonoBehaviour
	{
		[SerializeField]
		private Transform[] _points;

		private int _currentPoint = -1;

		private void Start()
		{
			MoveShark();
		}

		private void MoveShark()
		{
			_currentPoint++;
			if (_currentPoint >= _points.Length)
			{
				_currentPoint = 0;
			}

			float magnitude = (_points[_currentPoint].position - transform.position).magnitude;
			transform.DOLookAt(_points[_currentPoint].position, 0.8f);
			// The duration is distance / 35, so a point 70 units away takes 2 seconds. The linear
			// ease keeps the speed constant, and OnComplete chains the next leg.
			transform.DOMove(_points[_currentPoint].position, magnitude / 35f).OnComplete(MoveShark).SetEase(Ease.Linear);
		}
	}
}
