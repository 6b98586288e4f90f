// Replacement for Zenject: marks constructors, fields, properties, methods and parameters to inject.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property
        | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }
}
