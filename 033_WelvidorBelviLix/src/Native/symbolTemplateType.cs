// Layout of the BelviLix native core's symbolTemplateType (C++/CLI): the template a symbol command starts its new symbol from.
public enum symbolTemplateType
{
    /// <summary>A detail item, placed in the view it is drawn in.</summary>
    detailSymbol,

    /// <summary>A schematic symbol, drawn in plans, sections and drafting views.</summary>
    schematicSymbol
}
