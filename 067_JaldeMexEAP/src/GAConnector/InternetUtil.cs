/*
 * Tests internet connectivity by requesting a connectivity-check URL. A reply of HTTP 200 or 204
 * counts as available, while any exception, including a timeout, is written to the console and
 * yields false.
 */
using System;
using System.Net;

namespace JaldeMex.EAP.GAConnector {
  public static class InternetUtil {
    public static bool InternetAvailable() {
      bool exists = false;
      exists = PrimaryCheck();
      return exists;
    }
    private static bool PrimaryCheck() {
      try {
        WebRequest request = WebRequest.Create("http://clients3.google.com/generate_204");
        // The timeout is in milliseconds, so a silent network fails after 10 seconds through the
        // catch block.
        request.Timeout = 10000;
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        if ((response != null) &&
                (response.StatusCode == HttpStatusCode.OK || response.StatusCode ==
                 HttpStatusCode.NoContent)) {
          return true;
        } else
          return false;
      } catch (Exception e) {
        Console.Write(e.ToString());
        return false;
      }
    }
    private static bool SecondaryCheck() {
      try {
        using (var client = new WebClient())
        using (client.OpenRead("http://www.vendor.example"))
          return true;
      } catch {
        return false;
      }
    }
  }
}
