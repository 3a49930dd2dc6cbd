using System;
using System.Collections.Generic;

namespace ConfigurationFileManager.Models
{
    /// <summary>
    /// The root of an XML file: its top-level items, removal, validation and saving.
    /// </summary>
    public interface IXmlObjectTree
    {
        IList<IXmlObject> Items { get; }

        Boolean RemoveObject(IXmlObject toRemove);

        Boolean Validate(out String error);

        Boolean SaveToFile(String fileName);
    }
}
