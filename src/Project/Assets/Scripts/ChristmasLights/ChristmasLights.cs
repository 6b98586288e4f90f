/*
 * Moves the main texture of the first child renderer upward by _distance every _timePeriod
 * seconds. A coroutine loop started in Start drives it for as long as the object stays active.
 */
using System.Collections;
using UnityEngine;

public class ChristmasLights : MonoBehaviour {
    [SerializeField]
    private float _timePeriod;
    [SerializeField]
    private float _distance;

    private Material _material;
    private Vector2  _offset;

    void Start() {
        // Reading .material gives this renderer its own material instance, so offset changes
        // affect only this object.
        _material = GetComponentInChildren<Renderer>().material;
        _offset = Vector2.zero;
        StartCoroutine(Light());
    }

    IEnumerator Switch() {
        yield return new WaitForSeconds(_timePeriod);
        // The offset keeps growing and is never wrapped back.
        _offset += Vector2.up * _distance;
        _material.SetTextureOffset("_MainTex", _offset);
    }

    IEnumerator Light() {
        while (gameObject.activeSelf) {
            yield return Switch();
        }
    }

    void OnDisable() {
        StopCoroutine(Light());
    }
}
