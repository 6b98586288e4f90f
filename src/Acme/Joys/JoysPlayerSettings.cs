/*
 * Scriptable object holding one JoysPlayer, created with each instance.
 */
using UnityEngine;

namespace Acme.Joys
{
    public class JoysPlayerSettings : ScriptableObject
    {
        public JoysPlayer Joys { get; } = new JoysPlayer();
    }
}
