using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;

namespace TordaRen
{
    public class ElvoTec
    {
        /// <summary>
        /// The job names below are appended directly to this base address to form each request URL.
        /// For example, "Check" gives ".../StressCalculation/Check". The appSettings key
        /// "TordaRen.ServerEndpoint" of the program's config file replaces the default.
        /// </summary>
        private static string serverEndpoint = ConfigurationManager.AppSettings["TordaRen.ServerEndpoint"] ?? "https://calc-service.example/StressCalculation/";

        private static string calculationService = "Calculation";
        private static string checkService = "Check";
        private static string selectionService = "Selection";
        private static string pingService = "Pingback";
        

        /**
         * Use this function to submit an input file for calculation,
         * it uses files for input and output.
         * @param string inputFilePath, path to the input file.
         * @param string outputFilePath, path to the file to save the result in.
         * @returns true if the output file has been written; false otherwise
         */
        public static bool submitCalculationJob(string inputFilePath, string outputFilePath)
        {
            return submitJob(inputFilePath, outputFilePath, calculationService);
        }
        /**
         * Use this function to submit an input file for check,
         * it uses files for input and output.
         * @param string inputFilePath, path to the input file.
         * @param string outputFilePath, path to the file to save the result in.
         * @returns true if the output file has been written; false otherwise
         */
        public static bool submitCheckJob(string inputFilePath, string outputFilePath)
        {
            return submitJob(inputFilePath, outputFilePath, checkService);
        }
        /**
         * Use this function to submit an input stream for calculation,
         * it uses streams for input and output.
         * @param Stream inStream, stream that includes the calculation data.
         * @param Stream outStream, stream to save the calculation result to.
         * @returns true if the output stream has been written; false otherwise
         */
        public static bool submitCalculationJob(Stream inStream, ref Stream outStream)
        {
            return submitJob(inStream, ref outStream, calculationService);
        }
        /**
         * Use this function to submit an input stream for check,
         * it uses streams for input and output.
         * @param Stream inStream, stream that includes the calculation data.
         * @param Stream outStream, stream to save the check result to.
         * @returns true if the output stream has been written; false otherwise
         */
        public static bool submitCheckJob(Stream inStream, ref Stream outStream)
        {
            return submitJob(inStream, ref outStream, checkService);
        }
        /**
         * Use this function to submit an input stream for selection,
         * it uses streams for input and output.
         * @param Stream inStream, stream that includes the selection data.
         * @param Stream outStream, stream to save the selection result to.
         * @returns true if the output stream has been written; false otherwise
         */
        public static bool submitSelectionJob(Stream inStream, ref Stream outStream)
        {
            return submitJob(inStream, ref outStream, selectionService);
        }

        /**
         * Use this function to check the health of the connection.
         * @returns true if the endpoint is working correctly.
         */
        public static bool isConnectionValid()
        {
            // This stays true, so reaching the end of the method means the ping matched.
            bool isValid = true;
            //send ping request and see if we get 'helloV2' response
            try
            {
                WebClient client = new WebClient();
                // Setting Proxy to null sends the request directly instead of through the system
                // default proxy.
                client.Proxy = null;
                string responseString = client.DownloadString(serverEndpoint + pingService);
                // The reply must match "helloV2" exactly, including case. Any other text counts as
                // a failed connection.
                if (!"helloV2".Equals(responseString))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Every failure, including network errors and bad responses, is reported as false
                // rather than thrown.
                return false;
            }

            return isValid;
        }

        public static bool submitJob(Stream inStream , ref Stream outStream, string jobName)
        {

            var client = new WebClient() { Proxy = null, Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
            // The input is always read from the start regardless of its current position, so
            // inStream must be seekable.
            inStream.Position = 0;
            // The reader isn't disposed here, so inStream stays open for the caller.
            var inStr = new StreamReader(inStream).ReadToEnd();
            var body = "input=" + inStr;
            var responseString = Upload(client, serverEndpoint + jobName, body);
            // A null outStream is replaced with a new MemoryStream and handed back through the ref
            // parameter.
            if (null == outStream)
            {
                outStream = new MemoryStream();
            }
            // Writing starts at outStream's current position, and the writer isn't disposed, so
            // the stream stays open.
            StreamWriter sw = new StreamWriter(outStream);
            sw.Write(responseString);
            sw.Flush();
            // The position is rewound so the caller can read the reply from the beginning.
            outStream.Position = 0;

            // The reply is already written to outStream before this check, so a false result can
            // still leave content in the stream. Only exactly 200 counts as success; any other 2xx
            // status returns false.
            if (GetStatusCode(client) != 200)
            {
                return false;
            }

            return true;
        }

        /**
         * function that uses the web client to send a request and read the response.
         * @param: string inputFilePath, 'inout.txt' that has the calculation input string.
         * @param: string outputFilePath, 'outout.txt', file to save calculation output string in.
         * @param: string jobName, the 'Calculation' or 'Check' job name.
         * @return: Boolean, true if output file is successfully written, false otherwise.
         */
        public static bool submitJob(string inputFilePath, string outputFilePath, string jobName)
        {
            // The input is sent as a single form field named "input", with the file text placed
            // after "input=".
            var client = new WebClient() { Proxy = null, Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
            string inputString = File.ReadAllText(inputFilePath);
            var body = "input=" + inputString;
            var responseString = Upload(client, serverEndpoint + jobName, body);
            File.WriteAllText(outputFilePath, responseString);

            // The output file is written before the status is checked, so it exists even when this
            // method returns false.
            if (GetStatusCode(client) != 200)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts the body and returns the reply, also the one of a status WebClient throws on (such as
        /// 400 for a refused job), so that the status check after it reports false.
        /// </summary>
        private static string Upload(WebClient client, string address, string body)
        {
            try
            {
                return client.UploadString(address, body);
            }
            catch (WebException error) when (error.Response != null)
            {
                return new StreamReader(error.Response.GetResponseStream()).ReadToEnd();
            }
        }

        /// <summary>
        /// Reads the WebClient's non-public "m_WebResponse" field ("_webResponse" under Mono) by
        /// reflection to get the last response status. It returns 0 when the field is absent or
        /// doesn't hold an HttpWebResponse, so the submit methods then report false.
        /// </summary>
        private static int GetStatusCode(WebClient client)
        {
            FieldInfo responseField = client.GetType().GetField("m_WebResponse", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? client.GetType().GetField("_webResponse", BindingFlags.Instance | BindingFlags.NonPublic);

            if (responseField != null)
            {
                if (responseField.GetValue(client) is HttpWebResponse response)
                {
                    return (int)response.StatusCode;
                }
            }

            return 0;
        }
    }
}
