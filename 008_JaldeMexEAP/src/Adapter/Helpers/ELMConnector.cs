/*
 * Holds the one remote-storage session that the adapter methods share: the connector and the login
 * and password used to get it. Assigning Connector records the current time. CheckTokenExpiry
 * compares that time with the configured timeout to decide whether to authenticate again with the
 * stored credentials.
 */
using JaldeMex.EAP.Adapter.Properties;
using JaldeMex.EAP.EstorageConnector;
using System;

namespace JaldeMex.EAP.Adapter.Helpers
{
    class ELMConnector
    {
        string login = string.Empty;
        string password = string.Empty;
        internal void SetCredentials(string login, string password)
        {
            this.login = login;
            this.password = password;
        }
        private EstorageConnector.EstorageConnector connector;

        /// <summary>
        /// With the default setting of 540 seconds, a connector stored 600 seconds ago is
        /// authenticated again, while one stored 300 seconds ago is left as it is. With no
        /// connector there is nothing to refresh.
        /// </summary>
        private void CheckTokenExpiry()
        {
            if (this.connector == null)
                return;

            //First time , no session timed out , return without refresh
            if (this.lastLoggedinTime == null)
                return;

            //PLM timeout has not yet reached, return without refresh
            if ((DateTime.Now - this.lastLoggedinTime.Value).TotalSeconds < Settings.Default.PLMToeknTimeoutSeconds)
                return;

            //reauthenticate with stored user credentials
           string refreshedSessionId =  this.connector.Authenticate(this.login, this.password);

           // A successful refresh restarts the timeout window.
           if(string.IsNullOrEmpty(refreshedSessionId))
               throw new Exception("Failed to refresh the token after PLM session timeout");
           this.lastLoggedinTime = DateTime.Now;
        }

        private DateTime? lastLoggedinTime;




        public EstorageConnector.EstorageConnector Connector
        {
            get
            {
                return connector;
            }
            set
            {
                connector = value;
                lastLoggedinTime = DateTime.Now;
            }
        }
    }
}
