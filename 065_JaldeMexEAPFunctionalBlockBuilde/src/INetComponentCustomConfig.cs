/*
 * Lets a type adjust a NetComponentConfig using a FunctionalBunch.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
  public interface INetComponentCustomConfig
  {
    void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb);
  }
}
