using UnityEngine;

namespace Acme.Gui
{
    /// <summary>
    /// Empty. SurvivalInstaller finds it in the scene, so the Game scene must create one.
    /// </summary>
    public class UIHudController : MonoBehaviour
    {
    }
}
