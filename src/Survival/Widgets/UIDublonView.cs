/*
 * Shows a dublon count in a text label. Show only activates the object and never hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIDublonView : MonoBehaviour
    {
        [SerializeField] private Text _count;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetDublon(int count)
        {
            _count.text = count.ToString();
        }
    }
}
