// Stand-in for the in-house Android local-push plugin (UPushlibrary): records each scheduled push, drops it on cancel, sends nothing.
using System.Collections.Generic;
using UnityEngine;

namespace UPushlibrary
{
    public static class UPush
    {
        public class Push
        {
            public int Id;
            public string Title;
            public string Message;
            public long Delay;
        }

        public static readonly Dictionary<int, Push> Scheduled = new Dictionary<int, Push>();

        public static void SendPush(int id, string title, string message, long delay)
        {
            Scheduled[id] = new Push { Id = id, Title = title, Message = message, Delay = delay };
            Debug.Log($"[UPush] scheduled {id} \"{title}\" \"{message}\" in {delay} s");
        }

        public static void CancelPush(int id)
        {
            if (Scheduled.Remove(id))
            {
                Debug.Log($"[UPush] cancelled {id}");
            }
        }
    }
}
