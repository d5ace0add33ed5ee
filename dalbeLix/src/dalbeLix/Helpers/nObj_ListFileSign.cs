/*
 * Plain data row holding an integer STT, a file path and an Action string, with no behaviour.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace dalbeLix.Helpers
{
    public class nObj_ListFileSign
    {
        public int STT { get; set; }

        public string PathFile { get; set; }

        public string Action { get; set; }

        public nObj_ListFileSign()
        {
        }
    }
}
