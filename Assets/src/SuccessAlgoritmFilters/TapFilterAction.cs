/*
 * Pairs an action type with the entity it applied to. TapFilter reads Entity to check the tag and
 * record the order, value and id, and it rejects the action when Entity is null.
 */
using System;

namespace SuccessAlgoritmFilters
{
    public class TapFilterAction<TActionType, TEntityId, TEntityTag> : FilterAction<TActionType>
        where TActionType : IComparable
        where TEntityId : IComparable
    {
        protected IFilterEntity<TEntityId, TEntityTag> entity;
        
        public TapFilterAction(TActionType actionType, IFilterEntity<TEntityId, TEntityTag> entity) : base(actionType)
        {
            this.entity = entity;
        }

        public IFilterEntity<TEntityId, TEntityTag> Entity
        {
            get { return entity; }
        }
    }
}
