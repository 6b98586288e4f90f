/*
 * Tool kinds a thing can serve as, with None as the default.
 */
namespace Things.Enums
{
    public enum ThingUse
    {
        None,
        Hook,
        MetalHook,
        Axe,
        Spear,
        Hammer,
        MetalHammer
    }
}
