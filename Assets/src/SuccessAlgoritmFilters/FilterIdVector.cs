/*
 * An ordered vector of entity ids with TEntityId limited to IComparable types. TapFilter appends
 * one id per accepted action.
 */
using System;
using System.Collections.Generic;

namespace SuccessAlgoritmFilters
{
    public class FilterIdVector<TEntityId> : FilterVector<TEntityId> where TEntityId : IComparable
    {
        public FilterIdVector() { }
        public FilterIdVector(int capacity) : base(capacity) { }
        public FilterIdVector(IEnumerable<TEntityId> collection) : base(collection) { }
    }
}
