/*
 * Declares a readable and writable password string on its implementer.
 */
namespace RenriRix.Interfaces
{
    internal interface IPasswordOwner
    {
        string Password { get; set; }
    }
}
