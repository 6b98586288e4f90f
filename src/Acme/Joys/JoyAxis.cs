namespace Acme.Joys
{
    /// <summary>
    /// One mutable axis reading, which starts at 0.
    /// </summary>
    public class JoyAxis
    {
        public float Value { get; set; }
    }
}
