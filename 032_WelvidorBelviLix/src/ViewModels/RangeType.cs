namespace Welvidor.BelviLix.ViewModels
{
    #region RangeType
    //*************************************
    //                                    *
    //           RangeType                *
    //                                    *
    //*************************************

    [System.Flags]
    public enum RangeType
    {
        None = 0,
        Project = 1,
        View = 2,
        Selection = 4,
        PreSelection = 8,
        System = 16,
        Network = 32,
        Branch = 64,
        Space = 128,
        Area = 256,
        Views = 512,
        Levels = 1024,
        All = 0xFFFF
    };
    //*******************************************
    //                                          *
    //    END of RangeType enum                 *
    //                                          *
    //*******************************************
    #endregion
}
