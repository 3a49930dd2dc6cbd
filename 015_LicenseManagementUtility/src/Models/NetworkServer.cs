/*
 * Holds one license server's name, port and maximum borrow time, which defaults to 30.
 */
namespace LicenseManagementUtility.Models
{
    public class NetworkServer
    {
        public NetworkServer()
        {
            MaxBorrowTime = 30;
        }

        public string ServerName { get; set; }

        public int Port { get; set; }

        public int MaxBorrowTime { get; set; }
        public string GetFlexnetServerAddress()
        {
            if (Port == 0)
            {
                return "@" + ServerName;
            }
            return Port + "@" + ServerName;
        }
    }
}
