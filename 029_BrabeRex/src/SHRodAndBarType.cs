namespace BrabeRex
{
    /// <summary>How a support's rods and bars are arranged (the settings and install dialogs choose one).</summary>
    public enum SHRodAndBarType
    {
        NONE,
        CROSSBAR,
        HangerRodCrossArm,
        HangerRodCrossArmWithOutPlate,
        HangerArmCrossArm,
        HangerArmCrossArmWithOutPlate,
        HangerRightRodCrossArm,
        HangerRodRow,
        HangerRowRodAndCrossArmRod,
        HangerVerticalRodAndBar,
        SupportRodCrossArm,
        SupportRodCrossArmWteForBar,
        SupportRodRow,
        SupportArmRow,
        SupportBarVerticalArm,
        SupportBarVerticalRod,
        GirderRowFrist,
        GirderRowSecond
    }
}
