/*
 * Accepts tap actions whose action type equals the filter's and whose entity carries the filter's
 * tag. Each accepted action is counted, and the entity's order, value and id are appended to three
 * vectors. Those vectors grow together, so one index refers to one accepted tap, in submission
 * order. The total of tagged entities is read once, when the filter is built.
 */
using System;
using System.Linq;

namespace SuccessAlgoritmFilters
{ 
    public class TapFilter<TActionType, TEntityId, TEntityTag> : Filter<TActionType, TEntityId, TEntityTag>
        where TActionType : IComparable
        where TEntityId : IComparable
    {
        /// <summary>
        /// Taken from the entity source at construction and never refreshed, so entities tagged
        /// later are not counted.
        /// </summary>
        protected uint allObjects;

        protected float lastValue;
        
        protected FilterFloatVector order;

        protected FilterFloatVector values;

        protected FilterIdVector<TEntityId> entities;

        protected TActionType actionType;

        protected TEntityTag entityTag;
        
        public TapFilter(
            IFilterEntitySource<TEntityId, TEntityTag> entitySource, 
            TActionType actionType, 
            TEntityTag entityTag
        ) : base(entitySource)
        {
            this.actionType = actionType;
            this.entityTag = entityTag;

            this.order = new FilterFloatVector();
            this.values = new FilterFloatVector();
            this.entities = new FilterIdVector<TEntityId>();

            this.allObjects = (uint) entitySource.EntitiesWithTag(entityTag).Count;
        }

        public uint AllObjects
        {
            get { return allObjects; }
        }

        public float LastValue
        {
            get { return lastValue; }
        }

        public FilterFloatVector Order
        {
            get { return order; }
        }

        public FilterFloatVector Values
        {
            get { return values; }
        }

        public FilterIdVector<TEntityId> Entities
        {
            get { return entities; }
        }

        public TActionType ActionType
        {
            get { return actionType; }
        }

        public TEntityTag EntityTag
        {
            get { return entityTag; }
        }

        /// <summary>
        /// recentPassed is cleared first so that a rejected action, a non-tap action or one without
        /// an entity never leaves an earlier pass standing.
        /// </summary>
        public override void SubmitAction(FilterAction<TActionType> action)
        {
            TapFilterAction<TActionType, TEntityId, TEntityTag> tapAction = action as TapFilterAction<TActionType, TEntityId, TEntityTag>;

            recentPassed = false;

            if (tapAction != null && entitySource != null)
            {
                IFilterEntity<TEntityId, TEntityTag> entity = tapAction.Entity;
                
                if (entity != null)
                {
                    // The action type must match and the entity must carry the tag. The inherited
                    // count is raised only when both hold.
                    recentPassed = ((this.actionType.Equals(action.ActionType)) && entity.HasTag(entityTag));

                    if (recentPassed)
                    {
                        count++;
                        
                        lastValue = entity.Value;

                        order.Add(entity.Order);
                        values.Add(lastValue);
                        entities.Add(entity.EntityId);
                    }
                }
            }
        }

        /// <summary>
        /// GetType().Name gives the runtime class, so a subclass shows its own name. A generic name
        /// includes its arity suffix, for example TapFilter`3(Red) for tag Red.
        /// </summary>
        public override string ToString()
        {
            return this.GetType().Name + "(" + entityTag.ToString() + ")";
        }
    }
}
