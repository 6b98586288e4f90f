using System;

namespace Acme.Interfaces
{
    public interface IJoypad
    {
        /// <summary>
        /// Listen takes one callback per axis, and Unlisten drops them.
        /// </summary>
        void Listen(Action<float> x, Action<float> y);
        void Unlisten();
    }
}
