// Layout of the BelviLix native core's ComponentInstallation (C++/CLI): how a component is placed (on an element, a curve or a point).
public enum ComponentInstallation
{
}
