/*
 * Plain data row with an integer STT and string Issued_To, Issued_By, Expiration_Date and Action;
 * the date is kept as text.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Helpers
{
    public class nObj_RootCAList
    {
        public int STT { get; set; }

        public string Issued_To { get; set; }

        public string Issued_By { get; set; }

        public string Expiration_Date { get; set; }
        public string Action { get; set; }


        public nObj_RootCAList()
        {
        }
    }
}
