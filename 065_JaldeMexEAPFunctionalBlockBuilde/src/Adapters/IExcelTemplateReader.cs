/*
 * One-call contract that reads a template and returns its ModelDataInfo.
 */
using JaldeMex.EAP.FunctionalBlockBuilder.Helper;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
    public interface IExcelTemplateReader
    {
        ModelDataInfo ReadTemplate();
    }
}
