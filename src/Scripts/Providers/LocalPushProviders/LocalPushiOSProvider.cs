/*
 * Implements ILocalPush for iOS with every operation empty. The constructor calls an empty
 * Initialize, and the integer SendPush casts its id to LocalPushIDs and forwards to the enum
 * overload, which also does nothing.
 */
using UnityEngine;

namespace Push.Local
{
	public class LocalPushIOSPovider : ILocalPush
	{
		public LocalPushIOSPovider()
		{
			Initialize();
		}

		public void SendPush(LocalPushIDs id, string title, string message, long delay)
		{
		}

		public void SendPush(int id, string title, string message, long delay)
		{
			SendPush((LocalPushIDs)id, title, message, delay);
		}

		public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
		{
		}

		public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
		{
		}

		public void CancelPush(LocalPushIDs id)
		{
		}

		public void CancelPush(int id)
		{
		}

		public void CancelAllPush()
		{
		}

		public void Initialize()
		{

		}
	}
}
