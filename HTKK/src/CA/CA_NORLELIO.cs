/*
 * Helpers for picking and reading a user's X.509 certificate. A dialog over the current user's
 * personal store returns the chosen certificate. A date check tests its validity window, and a
 * parser pulls the value labelled MST: out of its subject name.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;

namespace CA
{
    class CA_NORLELIO
    {
        private static String LableOfMST = "MST:";
        public static X509Certificate2 GetCertificate()
        {
            X509Store store = new X509Store(StoreName.My,
                StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            X509Certificate2Collection coll = store.Certificates;
            X509Certificate2 certificateUse = null;
            X509Certificate2Collection collect = X509Certificate2UI.SelectFromCollection(
                coll, "Danh sách chứng thư số", "Hãy chọn chứng thư số của bạn", X509SelectionFlag.SingleSelection);
            // Returns null when the user cancels or picks nothing; the store is closed in both
            // cases.
            if (collect.Count > 0)
            {
                X509Certificate2Enumerator etor = collect.GetEnumerator();
                etor.MoveNext();
                certificateUse = etor.Current;
            }
            store.Close();
            return certificateUse;
        }

        public static bool CheckValidDate(X509Certificate2 cer, DateTime dtCheck)
        {
            try
            {
                // Both bounds are inclusive, so a date equal to NotBefore or NotAfter counts as
                // valid.
                if (cer.NotBefore <= dtCheck && dtCheck <= cer.NotAfter)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static String GetMaSoThueOfCA(X509Certificate2 cer)
        {
            String result = "";
            String nameCER = cer.SubjectName.Name;
            // The first comma-separated part containing the label wins, and everything after the
            // label is returned, e.g. " UID=MST:123" gives "123". If no part has it, the result is
            // an empty string.
            String[] arrCER = nameCER.Split(',');
            string mst = "";
            for (int i = 0; i < arrCER.Length; i++)
            {
                if (arrCER[i].IndexOf(LableOfMST) > -1)
                {
                    mst = arrCER[i];
                    int x = mst.IndexOf(LableOfMST);
                    result = mst.Substring(x + LableOfMST.Length);
                    break;
                }
            }

            return result;
        }
    }

}
