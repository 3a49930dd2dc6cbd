/*
 * Enumerates model interaction commands: Get members ask for a value, and SwitchTo members change
 * a CB, fuse, switch, cable or Bts block between its solution and data views.
 */
namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    /// <summary>
    ///  The model interaction command to perform
    /// </summary>
    public enum ModelInteractionCommand
    {
        /// <summary>
        /// None has the implicit value zero, so it is the default of an unset command.
        /// </summary>
        None,

        GetSourceVr,
        GetBusbarKva,
        GetDistributionBtsLength,
        GetDistributionType,
        GetDistanceFromOrigin,

        /// <summary>
        /// Values are implicit, so inserting a member here renumbers every later one; CB, fuse and
        /// switch each have four views, with and without Rcd.
        /// </summary>
        SwitchToCBSolutionView,
        SwitchToCBRcdDataView,
        SwitchToCBRcdSolutionView,
        SwitchToCBDataView,

        SwitchToFuseSolutionView,
        SwitchToFuseRcdDataView,
        SwitchToFuseRcdSolutionView,
        SwitchToFuseDataView,

        SwitchToSwitchSolutionView,
        SwitchToSwitchRcdDataView,
        SwitchToSwitchRcdSolutionView,
        SwitchToSwitchDataView,

        SwitchToCableSolutionView,
        SwitchToCableDataView,

        GetCablePolarity,

        SwitchToBtsSolutionView,
        SwitchToBtsDataView,

        SwitchToBtsDistributionSolutionView,
        SwitchToBtsDistributionDataView,

        SwitchToBtsRiserSolutionView,
        SwitchToBtsRiserDataView,
    }
}
