/*
 * Shows one item in an upgrade result: its icon, its background with an optional gray fallback,
 * and a count coloured by whether there is enough. It also passes the item to a description
 * component that it looks up lazily. IconsSet draws raw sprites without an item instead.
 */
using Acme.Helpers;
using InteractableDescription.Views;
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradableResultSlot : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Text _count;

    [SerializeField]
    private ItemObjectFindDescription _description;

    public void Set(Item item, int count = 1, bool isEnough = true, bool withGrayBackground = false)
    {
        _image.SetSprite(item.Icon);
        // The gray fallback is used only when the item has no background and the caller asks for
        // it; otherwise the item's own background name is used, even when empty.
        if (string.IsNullOrEmpty(item.BackgroundIcon) && withGrayBackground)
        {
            _background.SetSprite("gray-icons");
        }
        else
        {
            _background.SetSprite(item.BackgroundIcon);
        }

        // A count of 0 shows nothing; for example 3 with isEnough false shows a red "3".
        _count.text = count == 0 ? string.Empty : count.ToString();
        _count.color = isEnough ? Color.white : Color.red;
        // When no description was assigned, it is looked up on the same object before first use.
        if(_description == null)
        {
            _description = GetComponent<ItemObjectFindDescription>();
        }
        _description.SetItem(item);
    }

    public void IconsSet(string icon, string background)
    {
        _image.SetSprite(icon);
        // The description is turned off only for one particular icon name, and its item is left
        // unchanged.
        _description.enabled = icon != "unknown_cell_02";
        _background.SetSprite(background);
        _count.text = string.Empty;
    }
}
