using System;
using MagiQpdSrv;

namespace BelviLix.Plugins.SH.UI.QProductBrowseThreading
{
    /// <summary>Receives the items a catalogue fetch found.</summary>
    public delegate void psItemsHandler(CProductSearchItem[] items);

    /// <summary>Receives a status, error or notice text of the catalogue threads.</summary>
    public delegate void stringHandler(string message);

    /// <summary>Receives an exception no catalogue operation caught.</summary>
    public delegate void threadExceptionHandler(Exception exception);

    /// <summary>What a catalogue thread is doing.</summary>
    public enum ThreadedOperation
    {
        None,
        ContentIndexUpdate,
        FetchTreeItems,
        FetchListItems,
        FetchListSubItems,
        FetchSearchResults,
        LoadListPreviewImages
    }
}
