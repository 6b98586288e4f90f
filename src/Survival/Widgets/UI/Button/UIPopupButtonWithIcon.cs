/*
 * Adds nothing to UISimpleButton, so it behaves exactly like one.
 */
namespace Survival.Widgets.UI.Button
{
    public class UIPopupButtonWithIcon : UISimpleButton
    {
    }
}
