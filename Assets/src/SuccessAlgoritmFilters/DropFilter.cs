/*
 * Counts actions whose entity carries entityTag and, for drops, whose container carries
 * containerTag, and records data for every action that passes. Order, value and id of each passing
 * entity are appended to parallel lists in submit order. It keeps a drop count for each container,
 * and notes whether the container's tags covered the entity's. The tagged entities and containers
 * are counted once at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SuccessAlgoritmFilters
{
    public class DropFilter<TActionType, TEntityId, TEntityTag> : Filter<TActionType, TEntityId, TEntityTag>
        where TActionType : IComparable
        where TEntityId : IComparable
    {
        /// <summary>
        /// Number of entities carrying entityTag when the filter was built; the number of
        /// containers is stored in the same way.
        /// </summary>
        protected uint allObjects;
        protected uint allContainers;
        protected float lastValue;
        /// <summary>
        /// Order, values and entities grow together, one entry per passing action, so index i in
        /// each list describes the same move.
        /// </summary>
        protected FilterFloatVector order;
        protected FilterFloatVector values;
        protected FilterIdVector<TEntityId> entities;
        protected FilterFloatVector countInEachContainer;
        protected uint countInLastContainer;
        protected bool allTagMatched;
        protected bool recentTagsMatched;
        /// <summary>
        /// Maps a container id to its slot in countInEachContainer, using the source's enumeration
        /// order.
        /// </summary>
        protected Dictionary<TEntityId, uint> containerIndexesMap;
        protected HashSet<TActionType> actionTypes;
        protected TEntityTag entityTag;
        protected TEntityTag containerTag;

        public DropFilter(IFilterEntitySource<TEntityId, TEntityTag> entitySource, HashSet<TActionType> actionTypes,
                          TEntityTag entityTag,
                          TEntityTag containerTag)
            : base(entitySource)
        {
            this.actionTypes = actionTypes;
            this.entityTag = entityTag;
            this.containerTag = containerTag;
            order = new FilterFloatVector();
            values = new FilterFloatVector();
            entities = new FilterIdVector<TEntityId>();
            ICollection<IFilterEntity<TEntityId, TEntityTag> > containerEntities = entitySource.EntitiesWithTag(containerTag);
            allObjects = (uint)entitySource.EntitiesWithTag(entityTag).Count;
            allContainers = (uint)containerEntities.Count;
            countInEachContainer = new FilterFloatVector(containerEntities.Count);
            containerIndexesMap = new Dictionary<TEntityId, uint>();
            uint containerIndex = 0;

            // Each container gets a slot set to zero; if two containers share an id, the later
            // index overwrites the earlier in the map.
            foreach (IFilterEntity<TEntityId, TEntityTag> container in containerEntities)
            {
                countInEachContainer.Add(0);
                containerIndexesMap[container.EntityId] = containerIndex;
                ++containerIndex;
            }

            countInLastContainer = 0;
            recentTagsMatched = true;
            allTagMatched = true;
        }

        public uint AllObjects
        {
            get { return allObjects; }
        }

        public uint AllContainers
        {
            get { return allContainers; }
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

        public FilterFloatVector CountInEachContainer
        {
            get { return countInEachContainer; }
        }

        public uint CountInLastContainer
        {
            get { return countInLastContainer; }
        }

        public bool AllTagMatched
        {
            get { return allTagMatched; }
        }

        public bool RecentTagsMatched
        {
            get { return recentTagsMatched; }
        }

        public HashSet<TActionType> ActionTypes
        {
            get { return actionTypes; }
        }

        public TEntityTag EntityTag
        {
            get { return entityTag; }
        }

        public TEntityTag ContainerTag
        {
            get { return containerTag; }
        }

        public override void SubmitAction(FilterAction<TActionType> action)
        {
			DropFilterAction<TActionType, TEntityId, TEntityTag> dropAction = action as DropFilterAction<TActionType, TEntityId, TEntityTag>;
			TapFilterAction<TActionType, TEntityId, TEntityTag> tapAction = action as TapFilterAction<TActionType, TEntityId, TEntityTag>;
			// Reset first, so a null source, a null entity or an action of another class reports
			// failure rather than the previous result.
			recentPassed = false;

			if (entitySource == null) {
				return;
			}

			// Drops are checked before taps, and each case goes to the matching private overload.
			if (dropAction != null) {
				SubmitAction (dropAction);
			} else if (tapAction != null) {
				SubmitAction (tapAction);
			}
		}

		/// <summary>
		/// A passing drop requires an accepted action type, an entity with entityTag and a
		/// container with containerTag.
		/// </summary>
		private void SubmitAction(DropFilterAction<TActionType, TEntityId, TEntityTag> action) {
			IFilterEntity<TEntityId, TEntityTag> entity = action.Entity;
			IFilterEntity<TEntityId, TEntityTag> container = action.Container;

			if (entity == null || container == null) {
				return;
			}

			recentPassed = actionTypes.Contains(action.ActionType)
				&& entity.HasTag(entityTag) && container.HasTag(containerTag);

			if (recentPassed) {
				++count;
				lastValue = entity.Value;
				order.Add(entity.Order);
				values.Add(lastValue);
				entities.Add(entity.EntityId);
				// Updated only on a passing drop; allTagMatched is AND-ed with it, so a single
				// mismatch stays recorded.
				recentTagsMatched = container.HasTagsFromEntity(entity);
				allTagMatched &= recentTagsMatched;
				// The container must have been among the tagged containers at construction,
				// otherwise the dictionary lookup throws KeyNotFoundException.
				uint containerIndex = containerIndexesMap[container.EntityId];
				// Pre-increments the container's slot and stores the new total, so a slot holding
				// 1 becomes 2 and countInLastContainer becomes 2.
				countInLastContainer = (uint)++countInEachContainer[(int)containerIndex];
			}
		}

		/// <summary>
		/// A tap has no container, so tag matching and the per-container counts are left as they
		/// were.
		/// </summary>
		private void SubmitAction(TapFilterAction<TActionType, TEntityId, TEntityTag> action) {
			IFilterEntity<TEntityId, TEntityTag> entity = action.Entity;

			if (entity == null) {
				return;
			}

			recentPassed = actionTypes.Contains(action.ActionType)
				&& entity.HasTag(entityTag);

			if (recentPassed) {
				++count;
				lastValue = entity.Value;
				order.Add(entity.Order);
				values.Add(lastValue);
				entities.Add(entity.EntityId);
			}
		}

		/// <summary>
		/// Shows the class name followed by the entity tag and the container tag.
		/// </summary>
		public override string ToString() {
			return GetType().Name 
				+ "(" + entityTag.ToString() + ", " + containerTag.ToString() + ")";
		}
    }
}
