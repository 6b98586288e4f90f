/*
 * One stat row on the food panel that toggles its own object and shows a signed change, e.g. 5 as
 * "+5" and -3 as "-3".
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodDescriptionStatus : MonoBehaviour
{
    [SerializeField] private Text _count;

    public void Show(bool cond)
    {
        gameObject.SetActive(cond);
    }

    public void SetText(int count)
    {
        _count.text = count > 0 ? "+" : string.Empty;
        _count.text += count;
    }
}
