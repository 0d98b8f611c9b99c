/*
 * A FilterVector of strings that adds only constructors matching its base's.
 */
using System.Collections.Generic;

namespace SuccessAlgoritmFilters
{
    public class FilterStringVector : FilterVector<string>
    {
        public FilterStringVector() { }
        public FilterStringVector(int capacity) : base(capacity) { }
        public FilterStringVector(IEnumerable<string> collection) : base(collection) { }
    }
}
