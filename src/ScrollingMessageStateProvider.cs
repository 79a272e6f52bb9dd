/*
 * Fixed state for a scrolling message: it returns the given text key and cell, no icon and font
 * size 32.
 */
using System;
using GalsaNia.Core.Game;

public class ScrollingMessageStateProvider : IScrollingMessageStateProvider
{
    private readonly string _locakey;
    private readonly Cell _cell;

    public ScrollingMessageStateProvider(string locakey, Cell cell)
    {
        _locakey = locakey;
        _cell = cell;
    }

    /// <summary>
    /// Handlers are dropped, so this state never raises Kill or ends a label itself.
    /// </summary>
    public event EventHandler Kill
    {
        add { }
        remove { }
    }

    public string Text
    {
        get { return _locakey; }
    }

    public Cell Cell
    {
        get { return _cell; }
    }


    public string Icon
    {
        get { return string.Empty; }
    }


    public int? FontSize
    {
        get { return 32; }
    }
}
