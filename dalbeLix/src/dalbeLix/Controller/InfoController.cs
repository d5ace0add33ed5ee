/*
 * One endpoint, callable from any origin by GET or POST, that always answers with the string "1".
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace dalbeLix.Controller
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class InfoController : ApiController
    {
        [HttpPost]
        [AcceptVerbs("GET", "POST")]
        public string GetInfoCert()
        {
            return "1";
        }
    }
}
