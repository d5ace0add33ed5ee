/*
 * One action, Version, callable from any origin by GET or POST, that answers with a fixed
 * sixteen-digit string.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Http;
using System.Web.Http.Cors;

namespace dalbeLix.Controller
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SignHashController : ApiController
    {
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public string Version()
        {
            var Version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            return "3333333333333333";
        }
    }
}
