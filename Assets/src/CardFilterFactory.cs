/*
 * Builds card actions and filters by fixing the generic filter types to CardFilterActionType with
 * string ids and tags. Actions from TapAction and DropAction are passed to the SubmitAction of
 * filters built here, and CompositeFilter groups several filters over one entity source. The
 * factory holds no state, and every call returns a new object.
 */
using System.Collections.Generic;
using SuccessAlgoritmFilters;

public class CardFilterFactory
{
    /// <summary>
    /// The action carries only the tapped entity, so a drop-checking filter that receives it can
    /// test only the entity tag.
    /// </summary>
    public static FilterAction<CardFilterActionType> TapAction(IFilterEntity<string, string> entity)
    {
        return new TapFilterAction<CardFilterActionType, string, string>(CardFilterActionType.Tap, entity);
    }

    /// <summary>
    /// The entity is the dragged item and the container is the target it was released on; both are
    /// read back by drop filters when judging the move.
    /// </summary>
    public static FilterAction<CardFilterActionType> DropAction(IFilterEntity<string, string> entity,
                                                                IFilterEntity<string, string> container)
    {
        return new DropFilterAction<CardFilterActionType, string, string>(CardFilterActionType.Drop, entity, container);
    }

    /// <summary>
    /// The filter is bound to the single Tap action type and to the given entity tag.
    /// </summary>
    public static TapFilter<CardFilterActionType, string, string> TapFilter(IFilterEntitySource<string, string> entitySource,
                                                                            string entityTag)
    {
        return new TapFilter<CardFilterActionType, string, string>(entitySource, CardFilterActionType.Tap, entityTag);
    }

    /// <summary>
    /// Both Drop and Tap are accepted, so a tap passes when the entity carries entityTag, while a
    /// drop must also land in a container carrying containerTag.
    /// </summary>
    public static DropFilter<CardFilterActionType, string, string> DropFilter(IFilterEntitySource<string, string> entitySource,
                                                                              string entityTag,
                                                                              string containerTag)
    {
        return new DropFilter<CardFilterActionType, string, string>(
                                                                    entitySource,
                                                                    new HashSet<CardFilterActionType>() {
                                                                        CardFilterActionType.Drop,
                                                                        CardFilterActionType.Tap
                                                                    },
                                                                    entityTag,
                                                                    containerTag
                                                                    );
    }

    /// <summary>
    /// Only Drop is listed, and DropLockFilter ignores any action that is not a drop, so taps never
    /// pass this filter.
    /// </summary>
    public static DropLockFilter<CardFilterActionType, string, string> DropLockFilter(IFilterEntitySource<string, string> entitySource,
                                                                                      string entityTag,
                                                                                      string containerTag,
                                                                                      string lockTag)
    {
        return new DropLockFilter<CardFilterActionType, string, string>(
                                                                        entitySource,
                                                                        new HashSet<CardFilterActionType>() {
                                                                            CardFilterActionType.Drop
                                                                        },
                                                                        entityTag,
                                                                        containerTag,
                                                                        lockTag
                                                                        );
    }

    /// <summary>
    /// The collection is stored by reference, so a later AddFilter on the composite also changes
    /// the caller's collection.
    /// </summary>
    public static CompositeFilter<CardFilterActionType, string, string> CompositeFilter(
        IFilterEntitySource<string, string> entitySource,
        ICollection<Filter<CardFilterActionType, string, string>> filters)
    {
        return new CompositeFilter<CardFilterActionType, string, string>(entitySource, filters);
    }
}
