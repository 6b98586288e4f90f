/*
 * Sends and cancels Android local notifications through UPush, converting LocalPushIDs to their
 * integer values so both overloads share one path. Repeat pushes, hour-based pushes and
 * CancelAllPush have empty bodies and do nothing.
 */
using UnityEngine;
using UPushlibrary;

namespace Push.Local
{
	public class LocalPushAndroidProvider : ILocalPush
	{
		private const int ID_COUNT = 6;


		public LocalPushAndroidProvider()
		{
		}

		public void SendPush(LocalPushIDs id, string title, string message, long delay)
		{
			SendPush((int)id, title, message, delay);
		}

		public void SendPush(int id, string title, string message, long delay)
		{
			UPush.SendPush(id, title, message, delay);
		}

		public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
		{
		}

		public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
		{
		}

		public void CancelPush(LocalPushIDs id)
		{
			CancelPush((int)id);
		}

		public void CancelPush(int id)
		{
			UPush.CancelPush(id);
		}

		public void CancelAllPush()
		{
		}
	}
}
