/*
 * Declares ImportWT, an instance method whose body performs no work.
 */
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Helpers
{
    public class nImportCertWinstore
    {
        public void ImportWT()
        {

        }

    }
}
