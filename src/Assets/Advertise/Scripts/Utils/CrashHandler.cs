/*
 * Catches exceptions from two sources, unhandled runtime errors and Unity's log, and forwards them
 * to a native Android crash handler. Both sources go through one filter that keeps only exception
 * entries and drops any stack trace already seen. Each kept entry is split across two queues, the
 * message with its type prefix and the stack trace. The constructor starts a coroutine on the
 * given listener that takes one pair from the queues per fixed-update wait and passes it to the
 * native bridge. Callbacks only enqueue, and the native call happens only in that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Extentons.Bridge;
using Extentons.NativeBridge;

using UnityEngine;

namespace Extentons.Utils
{
    public class CrashHandler
    {
        private readonly INativeBridge _handler;
        private readonly Queue<string> _messages = new Queue<string>();
        private readonly Queue<string> _stackTrace = new Queue<string>();
        /// <summary>
        /// Entries are never removed, so each distinct stack trace is reported at most once for the
        /// life of this handler.
        /// </summary>
        private readonly List<string> _cacheHandledExceptions = new List<string>();

        public CrashHandler(Advertising.AdSDK.AdSDKListener sdk)
        {
            AppDomain.CurrentDomain.UnhandledException += HandleException;
            Application.logMessageReceived += HandleLog;
            _handler = new AndroidStaticBridge("sdk.CrashReportHandler");
            sdk.StartCoroutine(Update());
        }

        public IEnumerator Update()
        {
            while (true)
            {
                // Both queues are filled together in the log handler, so dequeuing one from each
                // keeps message and stack trace paired.
                if (_messages.Count > 0 && _stackTrace.Count > 0)
                {
                    SendCrash(_messages.Dequeue(), _stackTrace.Dequeue());
                }

                // At most one report is sent per wait, so a burst of ten new exceptions takes ten
                // fixed-update waits to drain.
                yield return new WaitForFixedUpdate();
            }
        }

        private void HandleException(object sender, UnhandledExceptionEventArgs eArgs){
            Exception exception = (Exception)eArgs.ExceptionObject;
            // Routes unhandled exceptions through the same filter and queues as log messages,
            // tagged as exceptions so they pass the type check.
            HandleLog(exception.Message, exception.StackTrace, LogType.Exception);
        }

        private void HandleLog(string message, string stackTraceString, LogType type)
        {
            if (type != LogType.Exception)
                return;

            // The stack trace is the key for deduplication, so two different messages with an
            // identical trace count as one crash.
            if (_cacheHandledExceptions.Contains(stackTraceString))
                return;

            _cacheHandledExceptions.Add(stackTraceString);

            // The type becomes a prefix, for example an exception logged as "Index out of range"
            // is sent as "Exception:Index out of range".
            _messages.Enqueue($"{type}:{message}");
            _stackTrace.Enqueue(stackTraceString);
        }

        private void SendCrash(string message, string stackTrace)
        {
            _handler.Invoke("sendCrash", new object[]{message, stackTrace});
        }
    }
}
