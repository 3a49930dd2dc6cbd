/*
 * Declares the application, version, platform and language that browse arguments share.
 */
namespace RenriRix.Interfaces
{
    public interface IDalneNexCommonArgs
    {
        string Application { get; }

        string AppVersion { get; }

        string Platform { get; }

        string Language { get; }
    }
}
