/*
 * Combines child filters so that an action passes when at least one child accepts it, and records
 * whether every action so far has passed. Each submit is sent to all children, so each one keeps
 * its own count and last result alongside the composite's.
 */
using System;
using System.Collections.Generic;

namespace SuccessAlgoritmFilters
{
    public class CompositeFilter<TActionType, TEntityId, TEntityTag> :
        Filter<TActionType, TEntityId, TEntityTag> where TActionType : IComparable
                                                   where TEntityId : IComparable
    {
        protected bool allPassed;
        protected ICollection<Filter<TActionType, TEntityId, TEntityTag> > filters;

        public CompositeFilter(IFilterEntitySource<TEntityId, TEntityTag> entitySource,
                               ICollection<Filter<TActionType, TEntityId, TEntityTag> > filters)
            : base(entitySource)
        {
            // The composite uses the given collection directly rather than copying it.
            this.filters = filters;
            allPassed = true;
        }

        public CompositeFilter(IFilterEntitySource<TEntityId, TEntityTag> entitySource,
                               params Filter<TActionType, TEntityId, TEntityTag> [] filters)
            : base(entitySource)
        {
            // The params array is copied into a new List, so AddFilter can grow it without
            // touching the caller's array.
            this.filters = new List<Filter<TActionType, TEntityId, TEntityTag> >(filters);
            allPassed = true;
        }

        public bool AllPassed
        {
            get { return allPassed; }
        }

        public void AddFilter(Filter<TActionType, TEntityId, TEntityTag> filter)
        {
            filters.Add(filter);
        }

        public override void SubmitAction(FilterAction<TActionType> action)
        {
            // With no children every action passes; otherwise the result starts false and is OR-ed
            // with each child's result.
            recentPassed = filters.Count == 0;

            // There is no early exit, so every child sees the action even after one has passed;
            // for example, children returning false then true give true and raise count by one.
            foreach (Filter<TActionType, TEntityId, TEntityTag> filter in filters)
            {
                filter.SubmitAction(action);
                recentPassed |= filter.RecentPassed;
            }

            if (recentPassed)
            {
                count++;
            }

            // Once one action fails, allPassed stays false for the rest of the filter's life.
            allPassed &= recentPassed;
        }

        public override string ToString()
        {
            string str = string.Empty;

            // Produces the type name followed by each child's string on its own line.
            foreach (Filter<TActionType, TEntityId, TEntityTag> filter in filters)
            {
                str = str + "\n" + filter.ToString();
            }

            return GetType().Name + str;
        }
    }
}
