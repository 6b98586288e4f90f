/*
 * Shows this object for a set number of seconds, then hides it and invokes the completion
 * callback, if one was given.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Other
{
    public class Opening : MonoBehaviour
    {
        [SerializeField] private float _duration = 1f;

        public void Run(Action onDone)
        {
            // The object is activated first because a coroutine cannot start on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(Play(onDone));
        }

        private IEnumerator Play(Action onDone)
        {
            yield return new WaitForSeconds(_duration);
            gameObject.SetActive(false);
            onDone?.Invoke();
        }
    }
}
