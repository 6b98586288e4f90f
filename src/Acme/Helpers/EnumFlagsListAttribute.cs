using System;

namespace Acme.Helpers
{
    /// <summary>
    /// No AttributeUsage is given, so it may be placed on any target.
    /// </summary>
    public class EnumFlagsListAttribute : Attribute
    {
    }
}
