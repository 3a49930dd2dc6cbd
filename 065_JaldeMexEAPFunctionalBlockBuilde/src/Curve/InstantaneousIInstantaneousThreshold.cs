/*
 * Contract that exposes only a settable flag for whether the threshold applies.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder.Curve
{
    public interface InstantaneousIInstantaneousThreshold
    {

        bool IsApplicable { get; set; }

      
    }

}
