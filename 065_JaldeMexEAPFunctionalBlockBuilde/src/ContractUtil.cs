/*
 * Declares an internal helper with one method that takes a string.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    internal class ContractUtil
    {
        public void IsNotNullOrEmpty(string stringVal)
        {
            
            
        }
    }
}
