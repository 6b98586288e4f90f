/*
 * Empty MonoBehaviour, used only as a marker component on boat objects.
 */
using UnityEngine;

public class BoatView : MonoBehaviour {}
