/*
 * Reads library names from a COM application object and fetches a web page using HTTP Basic
 * credentials. Each LibraryListReader call creates a fresh COM instance, stores it in the shared
 * static property and fully releases it before returning, so the property then refers to a
 * released object. HttpPageLoader is independent: it changes process-wide ServicePointManager
 * settings and returns the response body as a string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Net;
using System.IO;

namespace dsproLibList
{
    public class LibraryListReader
    {
        public static dspro.Application DsproApplication { get; private set; }

        public static string getlib(short libType)
        {
            string curr;
            string rtn = null;

            Type myType = Marshal.GetTypeFromCLSID(new Guid("0B262769-626C-4409-88CC-9BEBAB69E95E"));
            DsproApplication = (dspro.Application)Activator.CreateInstance(myType);

            try
            {
                curr = DsproApplication.GetFirstLibraryName(libType);

                // An empty name from the COM object ends the listing.
                while (curr != "")
                {
                    // Starting the search at Length-2 skips a trailing backslash, so for "C:\a\b\"
                    // the search finds the backslash before "b" and appends "b\" with its trailing
                    // backslash kept; a name without a backslash is appended whole.
                    rtn = rtn + "/" + curr.Substring(curr.LastIndexOf(@"\", curr.Length - 2) + 1);
                    curr = DsproApplication.GetNextLibraryName(libType);
                }
            }
            finally
            {
                Marshal.FinalReleaseComObject(DsproApplication);
            }

            // Null means the first name was already empty, so no libraries were found.
            if (rtn == null)
            {
                return "";
            }

            // Drops the leading separator, turning "/a/b" into "a/b".
            return rtn.Substring(1);
        }

        public static string geterror()
        {
            Type myType = Marshal.GetTypeFromCLSID(new Guid("0B262769-626C-4409-88CC-9BEBAB69E95E"));
            DsproApplication = (dspro.Application)Activator.CreateInstance(myType);

            string rtn;
            try
            {
                rtn = DsproApplication.GetLastErrorString();
            }
            finally
            {
                Marshal.FinalReleaseComObject(DsproApplication);
            }

            return rtn;
        }

    }

    public class HttpPageLoader
    {
        public static string LoadHttpPageWithBasicAuthentication(string url, string username, string password, string LLver)
        {
           
          var address= new Uri(url);
    
          System.Net.ServicePointManager.Expect100Continue = true;
          System.Net.ServicePointManager.SecurityProtocol =SecurityProtocolType.Tls12;
    
          WebRequest request = WebRequest.Create(address);
          HttpWebRequest httpRequest = (HttpWebRequest)request;
          httpRequest.UserAgent = "LibraryLoaderV" + LLver;
    
          NetworkCredential credential = new NetworkCredential(username, password);    
          CredentialCache cache = new CredentialCache();
          // The credential is registered only for this exact address and the Basic scheme.
          cache.Add(address, "Basic", credential);
     
          httpRequest.PreAuthenticate = true;
          httpRequest.Credentials = cache;
    
          // Error statuses surface as exceptions here, before the try block, so the response is
          // not closed on that path.
          WebResponse response = request.GetResponse();
          Stream stream = response.GetResponseStream();
          string responseString;
          try
          {
              // Decodes as UTF-8 (or as a byte order mark says) and ignores any charset the
              // response declares.
              StreamReader reader = new StreamReader(stream, Encoding.UTF8);
              responseString = reader.ReadToEnd();
          }
          finally
          {
              stream.Close();
              response.Close();
          }
        
          return responseString;
        }
    }

}
