using BrabeRex;

namespace QuanoZo
{
    /// <summary>
    /// Holder class for joint helpers.
    /// </summary>
    public class JointUtil
    {
        /// <summary>
        /// Writes a joint's checked board and bolts back into the support: the plate sizes (board
        /// in metres, parameters in millimetres) go to each plate parameter its plate part names,
        /// and the bolt part takes the bolt spec. The root point is the joint's end; the plate
        /// parts name their own parameters, so it chooses nothing here.
        /// </summary>
        public static void UpdateJointInfo(SHInstance sh, RootPoint rootPoint, JointBoard board, JointBolt bolt)
        {
            SubPartSpecProperty spec;
            if (board != null && sh.InstanceData.SubPartSpecList.TryGetValue(board.boardPartId, out spec) && spec.UserDef2 != null)
            {
                for (int i = 1; i < 10; i++)
                {
                    if (spec.UserDef2.Contains(SHPredefinedParam.pSteelPlateLength(i)))
                        sh.AddInstanceParameter(SHPredefinedParam.pSteelPlateLength(i), board.dLength * 1000);
                    if (spec.UserDef2.Contains(SHPredefinedParam.pSteelPlateWidth(i)))
                        sh.AddInstanceParameter(SHPredefinedParam.pSteelPlateWidth(i), board.dWidth * 1000);
                    if (spec.UserDef2.Contains(SHPredefinedParam.pSteelPlateThickness(i)))
                        sh.AddInstanceParameter(SHPredefinedParam.pSteelPlateThickness(i), board.dHeight * 1000);
                }
            }
            if (bolt != null && !string.IsNullOrEmpty(bolt.strBoltSpec) && sh.InstanceData.SubPartSpecList.TryGetValue(bolt.BoltPartId, out spec))
                spec.Specification = bolt.strBoltSpec;
        }
    }
}
