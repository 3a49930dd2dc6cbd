/*
 * Declares ConfigManager, an empty configuration class with no members.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder.Models.Config
{
    public class ConfigManager
    {

    }

 
}
