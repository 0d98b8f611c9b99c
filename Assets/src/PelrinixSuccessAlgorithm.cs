/*
 * Judges a card's moves by its rule script. The script is read into tokens, parsed into a
 * PelrinixProgram, and its filters are built through CardFilterFactory; allFilters is a composite
 * over all of them, and every move is submitted to it, so each filter records the move. The action
 * expression then tells whether the latest move was right, and the answer expression whether the
 * card is complete. A missing section judges true.
 */
using System.Collections.Generic;
using Pelrinix;
using SuccessAlgoritmFilters;
using UnityEngine;

public class PelrinixSuccessAlgorithm
{
    private readonly IFilterEntitySource<string, string> source;
    private readonly PelrinixProgram program;
    private readonly Dictionary<string, object> filters = new Dictionary<string, object>();
    private readonly CompositeFilter<CardFilterActionType, string, string> allFilters;

    public PelrinixSuccessAlgorithm(IFilterEntitySource<string, string> source, string script)
    {
        this.source = source;
        program = new SyntaxParser().ParseTokens(new StringScanner().ScanTokens(script ?? string.Empty));
        var list = new List<Filter<CardFilterActionType, string, string>>();
        if (program.filters != null)
        {
            foreach (PelrinixFilter filter in program.filters.Filters())
            {
                Filter<CardFilterActionType, string, string> built = BuildFilter(filter);
                list.Add(built);
                filters[(string)filter.name.value] = built;
            }
        }
        allFilters = CardFilterFactory.CompositeFilter(source, list);
        filters["allFilters"] = allFilters;
    }

    private Filter<CardFilterActionType, string, string> BuildFilter(PelrinixFilter filter)
    {
        var args = new List<string>();
        foreach (object arg in filter.args.Items())
        {
            args.Add(arg.ToString());
        }
        switch (filter.Type)
        {
            case PelrinixFilterType.TapFilter:
                return CardFilterFactory.TapFilter(source, args[0]);
            case PelrinixFilterType.DropFilter:
                return CardFilterFactory.DropFilter(source, args[0], args[1]);
            default:
                return CardFilterFactory.DropLockFilter(source, args[0], args[1], args[2]);
        }
    }

    /// <summary>
    /// ON_TAP comes from the tapped object; a drop comes from the zone (sender) about the dragged
    /// object (reciever).
    /// </summary>
    public void SubmitAction(Notification notification)
    {
        allFilters.SubmitAction(notification.name == NotificationName.ON_TAP
            ? CardFilterFactory.TapAction(EntityOf(notification.sender))
            : CardFilterFactory.DropAction(EntityOf(notification.reciever), EntityOf(notification.sender)));
    }

    private IFilterEntity<string, string> EntityOf(Component component)
    {
        return source.EntityForId(component.GetComponent<EntityComponent>().entity.EntityId);
    }

    public bool IsActionRight()
    {
        return Judge(program.action);
    }

    public bool IsCardComplete()
    {
        return Judge(program.answer);
    }

    private bool Judge(PelrinixNode node)
    {
        return node == null || (bool)node.Evaluate(filters);
    }
}
