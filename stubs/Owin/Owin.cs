// Stand-in for the OWIN self-host packages (Owin, Microsoft.Owin.Hosting, Microsoft.AspNet.WebApi.Owin),
// which are not served here: WebApp.Start<T>(url) runs T's Configuration(IAppBuilder), then listens on
// the URL with HttpListener and hands each request to Web API's own HttpServer(config) that UseWebApi set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpServer(configuration));
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new ListenerHost(url);
            object startup = Activator.CreateInstance(typeof(TStartup), true);
            typeof(TStartup).GetMethod("Configuration").Invoke(startup, new object[] { app });
            app.Start();
            return app;
        }
    }

    sealed class ListenerHost : global::Owin.IAppBuilder, IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private HttpMessageInvoker invoker;

        public ListenerHost(string url)
        {
            listener.Prefixes.Add(url);
        }

        public global::Owin.IAppBuilder Use(object middleware, params object[] args)
        {
            invoker = new HttpMessageInvoker((HttpMessageHandler)middleware);
            return this;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            HttpListenerResponse res = context.Response;
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(req.HttpMethod), req.Url);
                var body = new MemoryStream();
                req.InputStream.CopyTo(body);
                request.Content = new ByteArrayContent(body.ToArray());
                foreach (string name in req.Headers.AllKeys)
                {
                    string[] values = req.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                        request.Content.Headers.TryAddWithoutValidation(name, values);
                }
                using (HttpResponseMessage response = invoker.SendAsync(request, CancellationToken.None).Result)
                {
                    res.StatusCode = (int)response.StatusCode;
                    byte[] content = response.Content != null ? response.Content.ReadAsByteArrayAsync().Result : new byte[0];
                    var headers = response.Headers.AsEnumerable();
                    if (response.Content != null) headers = headers.Concat(response.Content.Headers);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in headers)
                    {
                        if (h.Key == "Content-Length") continue;
                        if (h.Key == "Content-Type") res.ContentType = string.Join(", ", h.Value);
                        else res.Headers.Add(h.Key, string.Join(", ", h.Value));
                    }
                    res.ContentLength64 = content.Length;
                    res.OutputStream.Write(content, 0, content.Length);
                }
            }
            catch (Exception)
            {
                res.StatusCode = 500;
            }
            finally
            {
                res.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
