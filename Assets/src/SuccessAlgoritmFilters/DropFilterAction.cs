/*
 * Describes one drag-and-drop move as the action type plus the moved entity and the container it
 * was dropped into. Filters downcast a generic action to this type to read both objects.
 */
using System;

namespace SuccessAlgoritmFilters
{
    public class DropFilterAction<TActionType, TEntityId, TEntityTag> : FilterAction<TActionType>
        where TActionType : IComparable
        where TEntityId : IComparable
    {
        protected IFilterEntity<TEntityId, TEntityTag> entity;
        protected IFilterEntity<TEntityId, TEntityTag> container;

        public DropFilterAction(TActionType actionType, IFilterEntity<TEntityId, TEntityTag> entity,
                                IFilterEntity<TEntityId, TEntityTag> container)
            : base(actionType)
        {
            this.entity = entity;
            this.container = container;
        }

        /// <summary>
        /// May be null, in which case drop filters reject the action.
        /// </summary>
        public IFilterEntity<TEntityId, TEntityTag> Entity
        {
            get { return entity; }
        }

        public IFilterEntity<TEntityId, TEntityTag> Container
        {
            get { return container; }
        }
    }
}
