namespace Acme.Gui.Controllers
{
    /// <summary>
    /// Has no members; SurvivalInstaller binds it as a single instance.
    /// </summary>
    public class PrefabsFactory
    {
    }
}
