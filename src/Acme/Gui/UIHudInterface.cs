using UnityEngine;

namespace Acme.Gui
{
    /// <summary>
    /// UiInterfaceFactory parents every UI object it creates under this component.
    /// </summary>
    public class UIHudInterface : MonoBehaviour
    {
    }
}
