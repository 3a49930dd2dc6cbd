// Layout of the BelviLix native core's symbolTemplateType (C++/CLI): the template a symbol command starts its new symbol from.
public enum symbolTemplateType
{
}
