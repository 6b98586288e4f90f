/*
 * Serializable record holding one uid string for Unity serialization.
 */
using System;

namespace InteractableInterface
{
    [Serializable]
    public class Select
    {
        public string Uid;
    }
}
