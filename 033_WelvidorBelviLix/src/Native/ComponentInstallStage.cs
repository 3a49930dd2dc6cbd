// Layout of the BelviLix native core's ComponentInstallStage (C++/CLI): the step a component installation has reached.
public enum ComponentInstallStage
{
}
