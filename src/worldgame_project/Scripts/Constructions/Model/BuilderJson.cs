/*
 * Serializable list of sections, created empty, that holds a build layout.
 */
using System;
using System.Collections.Generic;

namespace Construct.Model
{
    [Serializable]
    public class BuilderJson
    {
        public List<global::Construct.Model.Section> Sections = new List<global::Construct.Model.Section>();
    }
}
