/*
 * Sets an attribute already on the entry from text parsed to that attribute's type; a missing
 * attribute raises NotImplementedException because its type is unknown.
 */
using RenriRix.Utils.QPD.Data;

namespace RenriRix.Utils.QPD.Extensions
{
    public static class EntryExtensions
    {
        public static void SetAttributeAccordingToType(this Entry entry, short attId, string value)
        {
            var attribute = entry.GetAttribute(attId);

            if (attribute == null)
            {
                throw new System.NotImplementedException(
                    "The attribute type needs to be determined from DDQ or hard coded in a Dictionary in eaid.");
            }

            attribute.SetValueAccordingToType(value);
        }
    }
}
