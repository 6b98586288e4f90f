/*
 * One recorded analytics event: a name and an optional parameter map.
 */
using System.Collections.Generic;

namespace Acme.Analytics.Models
{
    public class Event
    {
        public string Name;
        public Dictionary<string, object> Parameters;
    }
}
