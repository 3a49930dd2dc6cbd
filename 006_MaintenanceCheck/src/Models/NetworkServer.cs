/*
 * Holds a license server's name, port and borrow limit, and formats the name and port as a
 * port@server address.
 */
namespace MaintenanceCheck.Models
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
                return "@" + ServerName;

            return Port.ToString() + "@" + ServerName;
        }
    }
}
