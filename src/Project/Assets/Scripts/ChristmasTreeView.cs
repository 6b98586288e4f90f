/*
 * Shows or hides one toy object picked by its index in the serialized array.
 */
using UnityEngine;

public class ChristmasTreeView : MonoBehaviour {
    [SerializeField]
    private GameObject[] _toys;

    public void Hide(int index) {
        _toys[index].SetActive(false);
    }

    public void Show(int index) {
        _toys[index].SetActive(true);
    }
}
