/*
 * Fetches the resource at a URI into a byte array, returning null on any failure.
 */
using System;
using System.IO;
using System.Net;

public sealed class WebDownloader
{
	public WebDownloader()
	{
	}

	public static byte[] DownloadBytes(Uri address)
	{
		byte[] bys3;
		try
		{
			Stream responseStream = WebRequest.Create(address).GetResponse().GetResponseStream();
			byte[] numArray = DocumentExporter.ReadStreamToBytes(responseStream);
			responseStream.Close();
			bys3 = numArray;
		}
		catch
		{
			// Any exception from the request, response or read ends here, so callers must check
			// for null.
			bys3 = null;
		}
		return bys3;
	}
}
