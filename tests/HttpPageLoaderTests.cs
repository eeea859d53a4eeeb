/*
 * Tests the page loader against an in-process HttpListener on a free loopback port. A background
 * loop answers with a body only when the Authorization header matches the expected Basic
 * credentials, and otherwise answers 401 with a Basic challenge. The test checks the body, the
 * User-Agent built from the version argument, and that a wrong password surfaces as a
 * WebException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace dsproLibList.Tests
{
    public class HttpPageLoaderTests
    {
        [Fact]
        public void LoadsThePageWithBasicCredentialsAndTheVersionedUserAgent()
        {
            // Binding to port 0 makes the system choose a free port; the probe is stopped so that
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/parts";
            probe.Stop();

            // The Basic scheme sends the base64 of "user:password", so this is the only header
            // value that gets the body.
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("alice:s3cret"));
            string seenUserAgent = null;

            using (HttpListener listener = new HttpListener())
            {
                // HttpListener prefixes must end with a slash.
                listener.Prefixes.Add(url + "/");
                listener.Start();
                // Ends with an exception once the listener is disposed.
                Task.Run(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        if (context.Request.Headers["Authorization"] == expected)
                        {
                            seenUserAgent = context.Request.UserAgent;
                            byte[] body = Encoding.UTF8.GetBytes("parts list");
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        else
                        {
                            context.Response.StatusCode = 401;
                            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"parts\"");
                        }
                        context.Response.Close();
                    }
                });

                Assert.Equal("parts list", HttpPageLoader.LoadHttpPageWithBasicAuthentication(url, "alice", "s3cret", "2.1"));
                Assert.Equal("LibraryLoaderV2.1", seenUserAgent);
                WebException refused = Assert.Throws<WebException>(() => HttpPageLoader.LoadHttpPageWithBasicAuthentication(url, "alice", "wrong", "2.1"));
                // The refused call's exception still carries the server's 401 response.
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
            }
        }
    }
}
