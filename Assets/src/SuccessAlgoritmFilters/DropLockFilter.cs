/*
 * Extends the drop check so that entities carrying lockTag must all land in one container. The
 * first accepted locked drop fixes that container, and only drops into it pass afterwards.
 * Per-container counts grow for every tag-matching drop, including rejected ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuccessAlgoritmFilters
{
    public class DropLockFilter<TActionType, TEntityId, TEntityTag> : DropFilter<TActionType, TEntityId, TEntityTag>
        where TActionType : IComparable
        where TEntityId : IComparable
    {
        protected TEntityTag lockTag;
        /// <summary>
        /// Starts as default(TEntityId); for string ids that is null, which marks that no container
        /// is locked yet.
        /// </summary>
        protected TEntityId lockContainerId;

        public DropLockFilter(IFilterEntitySource<TEntityId, TEntityTag> entitySource, HashSet<TActionType> actionTypes,
                              TEntityTag entityTag, TEntityTag containerTag, TEntityTag lockTag)
            : base(entitySource, actionTypes, entityTag, containerTag)
        {
            this.lockTag = lockTag;
            lockContainerId = default(TEntityId);
        }

        public TEntityTag LockTag
        {
            get { return lockTag; }
        }

        public override void SubmitAction(FilterAction<TActionType> action)
        {
            recentPassed = false;

            DropFilterAction<TActionType, TEntityId, TEntityTag> dropAction = action as DropFilterAction<TActionType, TEntityId, TEntityTag>;

            if (dropAction != null && entitySource != null)
            {
                IFilterEntity<TEntityId, TEntityTag> entity = dropAction.Entity;
                IFilterEntity<TEntityId, TEntityTag> container = dropAction.Container;

                // The checks match those of the base drop path, and every non-drop action fails.
                if (entity != null && container != null && actionTypes.Contains(action.ActionType)
                    && entity.HasTag(entityTag) && container.HasTag(containerTag))
                {
                    uint containerIndex = containerIndexesMap[container.EntityId];
                    // Incremented before the lock test, so a rejected drop still counts toward its
                    // container's total.
                    countInLastContainer = (uint)++countInEachContainer[(int)containerIndex];

                    // An entity without lockTag leaves recentPassed false and so never passes this
                    // filter.
                    if (entity.HasTag(lockTag))
                    {
                        // Before any lock, a drop passes only if it is the first drop into that
                        // container; after that, only the locked container passes. For example, A
                        // dropped into an empty C1 passes and locks C1, then B dropped into C2
                        // fails but raises C2's count to 1.
                        recentPassed = lockContainerId != null ? lockContainerId.Equals(container.EntityId) : countInLastContainer == 1;
                    }

                    if (recentPassed)
                    {
                        // Set on every pass, though after the first pass it always holds the same
                        // id.
                        lockContainerId = container.EntityId;
                        ++count;
                        recentTagsMatched = container.HasTagsFromEntity(entity);
                        allTagMatched &= recentTagsMatched;
                        lastValue = entity.Value;
                        order.Add(entity.Order);
                        values.Add(lastValue);
                        entities.Add(entity.EntityId);
                    }
                }
            }
        }

        public override string ToString()
        {
            return GetType().Name + "(" + entityTag.ToString() + ", " +
            containerTag.ToString() + ", " + lockTag.ToString() + ")";
        }
    }
}
