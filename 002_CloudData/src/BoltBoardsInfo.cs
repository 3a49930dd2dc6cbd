namespace CloudData
{
    /// <summary>
    /// The plate and bolt of one fixed joint node, as indexes into CloudCalculationModel.m_calBoards
    /// and m_calBolts (null when the joint has none), with the node's joint number.
    /// </summary>
    public class BoltBoardsInfo
    {
        public string NodeNum;
        public string BoardIndex;
        public string BoltIndex;
    }
}
