/*
 * Defines four message types for the game's message system. Three carry a sender and a sequence of
 * cells to show as invalid, valid or as move arrows; the fourth reports the direction of a clicked
 * move arrow.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Game;
using UnityEngine;

public class ShowInvalidCellsMessage : IMessage
{
    private readonly object _sender;
    private readonly IEnumerable<Cell> _cells;

    public ShowInvalidCellsMessage(
        object sender,
        IEnumerable<Cell> cells)
    {
        _sender = sender;
        // The sequence is stored as given, not copied, so a lazy query is re-run on each
        // enumeration and later changes to a backing collection show through.
        _cells = cells;
    }

    public object Sender
    {
        get{ return _sender; }
    }

    public IEnumerable<Cell> Cells
    {
        get{ return _cells; }
    }
}

public class ShowValidCellsMessage : IMessage
{
    private readonly object _sender;
    private readonly IEnumerable<Cell> _cells;

    public ShowValidCellsMessage(
        object sender,
        IEnumerable<Cell> cells)
    {
        _sender = sender;
        _cells = cells;
    }

    public object Sender
    {
        get{ return _sender; }
    }

    public IEnumerable<Cell> Cells
    {
        get{ return _cells; }
    }
}

public class ShowMoveArrowsMessage : IMessage
{
    private readonly object _sender;
    private readonly IEnumerable<Cell> _cells;

    public ShowMoveArrowsMessage(
        object sender,
        IEnumerable<Cell> cells)
    {
        _sender = sender;
        _cells = cells;
    }

    public object Sender
    {
        get{ return _sender; }
    }

    public IEnumerable<Cell> Cells
    {
        get{ return _cells; }
    }
}

/// <summary>
/// Unlike the three cell messages, this one hands sender storage to MessageBase through the base
/// constructor.
/// </summary>
public class MoveArrowClickedMessage : MessageBase
{
    public MoveArrowClickedMessage(object sender, Vector2 direction)
        : base(sender)
    {
        // Direction is set only here, and the private setter keeps it unchanged for handlers.
        this.Direction = direction;
    }

    public Vector2 Direction { get; private set; }
    
}
