// Stand-in for the remote stress calculation service behind TordaRen.ElvoTec: a small HTTP
// server that runs the posted jobs with this program's own AnalysisExchange.
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using CalculateDataConvert;

namespace CalculationServer
{
    /// <summary>
    /// Answers GET Pingback with "helloV2", and POST Calculation, Check and Selection (body
    /// "input=" followed by the job's input file text, as TordaRen sends it) with the output file
    /// text of the job; a job that is refused gets 400.
    /// </summary>
    public class CalculationServer : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();

        /// <param name="prefix">For example http://127.0.0.1:47613/StressCalculation/</param>
        public CalculationServer(string prefix)
        {
            m_listener.Prefixes.Add(prefix);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string job = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
                string input;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    input = reader.ReadToEnd();
                }
                if (input.StartsWith("input="))
                {
                    input = input.Substring("input=".Length);
                }

                string output = job == "Pingback" ? "helloV2" : RunJob(job, input);
                byte[] body = Encoding.UTF8.GetBytes(output ?? "");
                context.Response.StatusCode = output == null ? 400 : 200;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>Runs a job in a new folder; null when the job is unknown or refused.</summary>
        private static string RunJob(string job, string input)
        {
            string dir = Path.Combine(Path.GetTempPath(), "CalculationServer", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            try
            {
                switch (job)
                {
                    case "Calculation":
                        File.WriteAllText(dir + XMLAysInputFile.FileName(), input);
                        return AnalysisExchange.Execute(dir, dir) ? File.ReadAllText(dir + XMLAysOutputFile.FileName()) : null;
                    case "Check":
                        File.WriteAllText(dir + Verification.XMLCheckInputFile.FileName(), input);
                        return AnalysisExchange.ExecuteCheck(dir) ? File.ReadAllText(dir + Verification.XMLCheckOutputFile.FileName()) : null;
                    case "Selection":
                        XMLSelectionInputFile selection;
                        using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(input)))
                        {
                            selection = (XMLSelectionInputFile)new DataContractJsonSerializer(typeof(XMLSelectionInputFile)).ReadObject(stream);
                        }
                        XMLSelectionOutputFile output = null;
                        AnalysisExchange.ExecuteSelectionCalculateAndCheck(dir, dir, selection, ref output);
                        return output != null && XMLSelectionOutputFile.Serialize(dir + XMLSelectionOutputFile.FileName(), output)
                            ? File.ReadAllText(dir + XMLSelectionOutputFile.FileName()) : null;
                    default:
                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
