using System;
using System.Collections.Generic;

namespace ConfigurationFileManager.Models
{
    /// <summary>
    /// A node of an XML object tree.
    /// </summary>
    public interface IXmlObject
    {
        IList<IXmlObject> SubItems { get; }

        Boolean Remove(IXmlObject toRemove);
    }
}
