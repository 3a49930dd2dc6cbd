namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// How a schematic assembly's part was placed: as a line or as a symbol.
    /// </summary>
    public enum AssemInstallationTypeEnum
    {
        InstallTypeLine,
        InstallTypeSymbol
    }
}
