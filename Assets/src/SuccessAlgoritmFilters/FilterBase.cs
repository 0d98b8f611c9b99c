/*
 * Defines the two bases of the filter system: an action that carries only its type, and a filter
 * that reacts to submitted actions. A filter keeps a count of passing actions, the result of the
 * latest one and the entity source that concrete filters query for tags.
 */
using System;

namespace SuccessAlgoritmFilters
{
    public abstract class FilterAction<TActionType> where TActionType : IComparable
    {
        protected TActionType actionType;

        protected FilterAction(TActionType actionType)
        {
            this.actionType = actionType;
        }

        public TActionType ActionType
        {
            get { return actionType; }
        }
    }

    /// <summary>
    /// Subclasses must update recentPassed and count in SubmitAction, since composites read
    /// RecentPassed right after each submit.
    /// </summary>
    public abstract class Filter<TActionType, TEntityId, TTag> where TActionType : IComparable
                                                               where TEntityId : IComparable
    {
        protected uint count;
        protected bool recentPassed;
        protected IFilterEntitySource<TEntityId, TTag> entitySource;

        protected Filter(IFilterEntitySource<TEntityId, TTag> entitySource)
        {
            this.entitySource = entitySource;
            count = 0;
            // Starts true, so a filter reports passing before any action has been submitted.
            recentPassed = true;
        }

        public uint Count
        {
            get { return count; }
        }

        public bool RecentPassed
        {
            get { return recentPassed; }
        }

        public IFilterEntitySource<TEntityId, TTag> EntitySource
        {
            get { return entitySource; }
        }

        public abstract void SubmitAction(FilterAction<TActionType> action);

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
