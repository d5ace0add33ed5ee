using log4net;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace dalbeLix
{
    public class SignHost
    {
        /// <summary>
        /// Listens on loopback only, so requests must come from this machine.
        /// </summary>
        private readonly string BaseAddress = "http://127.0.0.1:32001/";
        public List<IDisposable> clients = new List<IDisposable>();
        public IDisposable client;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(SignHost).Name);

        public void Start()
        {
            client = WebApp.Start<StartHost>(BaseAddress);
        }

        /// <summary>
        /// Does nothing if Start was never called.
        /// </summary>
        public void Stop()
        {
            if (client != null)
            {
                client.Dispose();
            }
        }
    }
}
