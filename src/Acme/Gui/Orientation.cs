namespace Acme.Gui
{
    /// <summary>
    /// Right is the default value, 0.
    /// </summary>
    public enum Orientation
    {
        Right,
        Left,
        Up,
        Down
    }
}
