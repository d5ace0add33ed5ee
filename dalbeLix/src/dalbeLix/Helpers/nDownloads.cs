/*
 * Fetches the body at a URL into a byte array through WebRequest, reading the response stream to
 * its end. The public method hands the stream to nConvertData.ToByteArray, while the private one
 * copies it in 1 KB chunks itself. Both return null on any exception, so callers must check for
 * null rather than catch.
 */
using System;
using System.IO;
using System.Net;

namespace dalbeLix.Helpers
{
    public class nDownloads
    {
        private static byte[] DownloadDataFromHttp(Uri url)
        {
            try
            {
                var req = WebRequest.Create(url);
                var resp = req.GetResponse();
                var stream = resp.GetResponseStream();

                var buffer = new byte[1024];

                var ms = new MemoryStream();

                int read;
                // Read returns 0 only at end of stream, so the loop appends until the whole body
                // is in ms.
                while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    ms.Write(buffer, 0, read);
                }

                stream.Close();
                // ToArray still works on a closed MemoryStream, so closing first loses no data.
                ms.Close();

                return ms.ToArray();
            }
            catch
            {
                return null;
            }

        }

        public static byte[] DownloadBytesFromURL(Uri url)
        {
            try
            {
                var req = WebRequest.Create(url);
                var resp = req.GetResponse();
                var stream = resp.GetResponseStream();

                byte[] file = nConvertData.ToByteArray(stream);

                stream.Close();

                return file;
            }
            catch
            {
                return null;
            }

        }


        #region Download File From URL


        public nDownloads()
        {

        }

        #endregion End Download File From URL
    }
}
