/*
 * Tests TemplateServer against a local HttpListener that stands in for the template web service.
 * Serve answers each request from a callback giving a status code and a JSON body, so a test can
 * shape replies and record the query string. The last test closes the listener before calling
 * again, to get the connection error path.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    /// <summary>
    /// The template explorer's lists come from the template web service, here a listener on
    /// this machine at the test App.config's TemplateServerAddress.
    /// </summary>
    public class TemplateServerTests
    {
        /// <summary>
        /// Must match the TemplateServerAddress set in the test App.config, or TemplateServer would
        /// call elsewhere.
        /// </summary>
        const string Prefix = "http://127.0.0.1:18765/";

        /// <summary>
        /// Starts listening before it returns, so a request made right after the call is not
        /// refused. The loop ends when Close makes GetContext throw, and the empty catch lets the
        /// thread exit quietly.
        /// </summary>
        static HttpListener Serve(Func<HttpListenerRequest, Tuple<int, string>> answer)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            // The thread is a background thread, so a test that fails before Close does not keep
            // the test process alive.
            new Thread(() =>
            {
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        Tuple<int, string> reply = answer(ctx.Request);
                        byte[] body = Encoding.UTF8.GetBytes(reply.Item2);
                        ctx.Response.StatusCode = reply.Item1;
                        ctx.Response.ContentType = "application/json";
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void Lists_the_manufacturers_and_the_templates_of_the_protocol_pair()
        {
            string asked = null;
            HttpListener listener = Serve(req =>
            {
                // Requests whose path ends in /manufacturers get the manufacturer list; any other
                // request is taken as the template list request and its query is recorded.
                if (req.Url.AbsolutePath.EndsWith("/manufacturers"))
                    return Tuple.Create(200, "{\"manufacturers\":[{\"id\":7,\"name\":\"Acme\"}]}");
                asked = req.Url.Query;
                return Tuple.Create(200, "{\"templates\":[{\"id\":1,\"manufacturer\":{\"id\":7,\"name\":\"Acme\"}," +
                    "\"model\":{\"id\":3,\"name\":\"PM-10\",\"version\":\"2\"},\"file\":\"http://127.0.0.1:18765/f/1.tmplt\",\"version\":\"1.0\"}]}");
            });
            try
            {
                TemplateServer server = new TemplateServer(Internal_Protocol.BACNET, External_Protocol.MBM);
                ServerError errManufc, errTemplates;
                var manufacturers = server.GetManufacturersList(out errManufc);
                var templates = server.GetTemplatesList(out errTemplates);

                Assert.Equal(ServerError.NO_ERROR, errManufc);
                Assert.Equal(ServerError.NO_ERROR, errTemplates);
                Assert.Equal("Acme", Assert.Single(manufacturers).name);
                TemplateResult t = Assert.Single(templates);
                Assert.Equal(7, t.manufacturer.id);
                Assert.Equal("PM-10", t.model.name);
                // The query is built from the enum names of the protocol pair given to the
                // constructor.
                Assert.Equal("?internal=BACNET&external=MBM", asked);
            }
            finally { listener.Close(); }
        }

        [Fact]
        public void A_pair_without_templates_is_not_found_and_no_service_is_a_connection_error()
        {
            // Every request is answered 404 with an empty body, which the client must report as
            // not found rather than as a parse or connection fault.
            HttpListener listener = Serve(req => Tuple.Create(404, ""));
            ServerError err;
            try
            {
                new TemplateServer(Internal_Protocol.KNX, External_Protocol.MBUS).GetTemplatesList(out err);
                Assert.Equal(ServerError.ERROR_NOTFOUND, err);
            }
            finally { listener.Close(); }

            // The listener is already closed here, so nothing accepts the connection: the call
            // returns an empty list and ERROR_CONNECTING.
            Assert.Empty(new TemplateServer(Internal_Protocol.KNX, External_Protocol.MBUS).GetManufacturersList(out err));
            Assert.Equal(ServerError.ERROR_CONNECTING, err);
        }
    }
}
