/*
 * Lists function calls that can be requested. The members after Unknown take consecutive values,
 * so inserting one shifts all later numbers.
 */
namespace RenriRix.Enums {
    public enum FunctionCall {
        Unknown = 0,
        Cancel,
        Switch,
        InsertProduct,
        InsertMultipleProducts,
        InsertProductSet,
        SelectionToolInsert,
        SelectionToolInsertSet,
        FluidPropertiesInsert,
        GetOperationData,
        GetDatasetInfo,
        CustomInvoke
    }

}
