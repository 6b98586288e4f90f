/*
 * UI slot for one storage cell, showing its icon, background, quantity and a given name in a given
 * count color. Set enables and fills everything and also passes the thing to the description
 * widget when one is assigned. Clear hides both images and empties both texts but leaves the
 * description as it was.
 */
using Containers.Models;
using InteractableDescription.Views;
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

public class UIDropContainerCell : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Image _background;

    [SerializeField] private ItemObjectFindDescription _description;

    [SerializeField] private Text _count;

    [SerializeField] private Text _name;

    /// <summary>
    /// Reads cell.Thing for the icon, background and description, so the cell passed in must hold a
    /// thing.
    /// </summary>
    public void Set(Cell cell, string name, Color countColor)
    {
        _icon.enabled = true;
        _icon.SetSprite(cell.Thing.Icon);
        _background.enabled = true;
        _background.SetSprite(cell.Thing.BackgroundIcon);

        _count.text = cell.Quantity.ToString();

        _name.text = name;
        _count.color = countColor;
        // The description is optional. Without it an error is logged, but the rest of the slot is
        // still shown.
        if (_description != null)
        {
            _description.SetItem(cell.Thing);
        }
        else
        {
            Debug.LogError("[UIDropContainerCell] description is null. Петя, поправь меня!");
        }
    }

    public void Clear()
    {
        _icon.enabled = false;
        _background.enabled = false;
        _count.text = string.Empty;
        _name.text = string.Empty;
    }
}
