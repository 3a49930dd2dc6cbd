namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// Where a product's data came from.
    /// </summary>
    public enum DatabaseSource
    {
        Xml,
        Rxml
    }

    public interface IDatabaseSource
    {
        DatabaseSource GetDatabaseSource();
    }
}

namespace BelviLix.Plugins.Statistics
{
    /// <summary>
    /// Product and custom class names reported to the usage statistics.
    /// </summary>
    public interface IStatistics
    {
        string StatisticsProductClass();

        string StatisticsCustomClass();
    }
}

namespace BelviLix.Plugins.Models.Piping
{
    /// <summary>
    /// A device connected to heating and cooling pipe systems.
    /// </summary>
    public interface IHeatingCoolingDevice
    {
    }

    public interface IHeatingCoolingDeviceVariant
    {
    }
}
