namespace Acme.Joys
{
    /// <summary>
    /// Sensitivity starts at 1. The four axes are fixed objects; only their values change.
    /// </summary>
    public class JoysPlayer
    {
        public float Sensitivity { get; set; } = 1f;
        public JoyAxis Yaw { get; } = new JoyAxis();
        public JoyAxis Pitch { get; } = new JoyAxis();
        public JoyAxis Straight { get; } = new JoyAxis();
        public JoyAxis Sideways { get; } = new JoyAxis();
    }
}
