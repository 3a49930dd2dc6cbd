/*
 * Defines an attribute with a single boolean, IsCanCopy, which defaults to true.
 */
using System;

namespace NorroVan.Models
{
    public class PropertyControlAttribute:Attribute
    {
        public bool IsCanCopy { get; set; } = true;
    }
}
