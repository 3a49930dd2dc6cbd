/*
 * Three template kinds: an LV source, an MV source and a generator.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
    internal enum ExcelTemplateEnumeration
    {
        LVSource,
        MVSource,
        Generator
    }
}
