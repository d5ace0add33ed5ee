/*
 * Holds shared constants and small data types. These cover relative paths under CTSigningHub for
 * config, cache, temp, log and database files, two key strings, and label text for visible
 * signature templates. They also include four embedded Base64 strings with matching hex strings,
 * and three plain data classes. All constants are internal static fields that are not readonly, so
 * any code in the assembly can reassign them, and later readers see the new value.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace dalbeLix.Common
{
    /// <summary>
    /// Every path is relative and backslash-separated, with no drive or root. Used as it stands, a
    /// path resolves against the process's current directory, so a fixed location needs a base
    /// folder combined in first.
    /// </summary>
    class nFolder
    {
        internal static string foConfig = @"CTSigningHub\config";
        internal static string foCache = @"CTSigningHub\cache";
        /// <summary>
        /// fTemp further down holds the same path as foTemp; they are separate fields, so changing
        /// one leaves the other as it was.
        /// </summary>
        internal static string foTemp = @"CTSigningHub\temp";
        internal static string foTemplate = @"CTSigningHub\Template";

        /// <summary>
        /// fTemplate lives under config\Template, not under foTemplate (CTSigningHub\Template), so
        /// the two paths must be changed separately.
        /// </summary>
        internal static string fTemplate = @"CTSigningHub\config\Template\profile.xml";

        internal static string fTSA = @"CTSigningHub\config\TSA\tsa.xml";

        /// <summary>
        /// Despite the f prefix, fRootCA and fSubCA have no file name or extension; they name
        /// folders.
        /// </summary>
        internal static string fRootCA = @"CTSigningHub\config\RootCA";
        internal static string fSubCA = @"CTSigningHub\config\SubCA";

        internal static string fVerifyCertConfig = @"CTSigningHub\config\VerifyCert\verify.xml";

        // Cache
        internal static string fCRL_Cache = @"CTSigningHub\cache\crl";
        /// <summary>
        /// These cache paths each repeat the full CTSigningHub\cache prefix, so changing foCache
        /// does not move them.
        /// </summary>
        internal static string fSubCA_Cache = @"CTSigningHub\cache\sub";
        internal static string fRootCA_Cache = @"CTSigningHub\cache\root";

        // Temp
        internal static string fTemp = @"CTSigningHub\temp";

        // Log.txt
        internal static string fLog = @"CTSigningHub\Log.txt";
        // tctclient.db
        internal static string fDb = @"CTSigningHub\tctclient.db";

    }
    /// <summary>
    /// Two key strings kept in source, visible to the whole assembly like the other fields here.
    /// </summary>
    class nKey
    {
        internal static string SerialNumber = "e93b55da88315dba8269";
        internal static string SerialKeyPdfium = "YOUR-PDFIUM-LICENSE-KEY";
    }
    /// <summary>
    /// Holds three groups of text: label lines with descriptive text for each field, the
    /// descriptive text alone for the appearance case, and bare label prefixes for displaying a
    /// signature.
    /// </summary>
    class nLabelSignTemplate
    {
        /// <summary>
        /// Each line pairs a Vietnamese label with text naming the field it describes, such as the
        /// signer, email, organisation and position.
        /// </summary>
        internal static string lblTCNhan = "Cơ quan: Tên tổ chức";
        internal static string lblTCNhan_CoQuan = "Tên cơ quan";
        internal static string lblTCNhan_DonVi = "Tên đơn vị";

        internal static string lblNhan_NguoiKy = "Người ký: Tên chứng thư số ký";
        internal static string lblNhan_Email = "Email: Địa chỉ email";
        internal static string lblNhan_CoQuan = "Cơ quan: Tên đơn vị, tên cơ quan";
        internal static string lblNhan_ChucVu = "Chức vụ: Chức vụ của người ký";
        /// <summary>
        /// DateTime.Now is read once, when the class's static fields are initialised on first use.
        /// This text therefore keeps that moment for the rest of the process, not the time of each
        /// signing, and ToString() formats it in the current culture.
        /// </summary>
        internal static string lblNhan_ThoiGianKy = "Thời gian ký: " + DateTime.Now.ToString();


        // case Appearance Signature
        internal static string lblTC = "Tên tổ chức";
        internal static string lbl_NguoiKy = "Tên chứng thư số ký";
        internal static string lbl_Email = "Địa chỉ email";
        internal static string lbl_CoQuan = "Tên đơn vị, tên cơ quan";
        internal static string lbl_ChucVu = "Chức vụ của người ký";
        /// <summary>
        /// This is the same single read of DateTime.Now, here without the label, so it stays fixed
        /// after first use.
        /// </summary>
        internal static string lbl_ThoiGianKy = DateTime.Now.ToString();

        // case Display Sign
        internal static string lblTCNhan_Sign = "Cơ quan: " ;
        /// <summary>
        /// These prefixes end in ': ' and carry no value; lblTCNhan_Sign and lblNhan_CoQuan_Sign
        /// hold identical text.
        /// </summary>
        internal static string lblNhan_NguoiKy_Sign = "Người ký: " ;
        internal static string lblNhan_Email_Sign = "Email: ";
        internal static string lblNhan_CoQuan_Sign = "Cơ quan: ";
        internal static string lblNhan_ChucVu_Sign = "Chức vụ: ";
        internal static string lblNhan_ThoiGianKy_Sign = "Thời gian ký: ";
    }

    /// <summary>
    /// Four Base64 strings, one SHA1 and one SHA2 entry for each of the MIC and BCY prefixes. They
    /// have no PEM marker lines or line breaks, so each can go straight to
    /// Convert.FromBase64String.
    /// </summary>
    class nListRootCA
    {
        internal static string MIC_SHA1 = @"MIID1zCCAr+gAwIBAgIQG+Rzih8+wI9Hn6bPNcWYIjANBgkqhkiG9w0BAQUFADB+MQswCQYDVQQGEwJWTjEzMDEGA1UEChMqTWluaXN0cnkgb2YgSW5mb3JtYXRpb24gYW5kIENvbW11bmljYXRpb25zMRswGQYDVQQLExJOYXRpb25hbCBDQSBDZW50ZXIxHTAbBgNVBAMTFE1JQyBOYXRpb25hbCBSb290IENBMB4XDTA4MDUxNjAxMTI0OVoXDTQwMDUxNjAxMjAzMlowfjELMAkGA1UEBhMCVk4xMzAxBgNVBAoTKk1pbmlzdHJ5IG9mIEluZm9ybWF0aW9uIGFuZCBDb21tdW5pY2F0aW9uczEbMBkGA1UECxMSTmF0aW9uYWwgQ0EgQ2VudGVyMR0wGwYDVQQDExRNSUMgTmF0aW9uYWwgUm9vdCBDQTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAKE/WVEO/jD/YduWeBSL20M8Nr5hr9y1P2Ae0w0BQa34yYpCjsjtMoZHxf619+rWRDcQEsNICFFQuuVX6c41yY4ccwmFM0zhuzisjq23EwQuZoFXLcz7Gv0unIv9CUDwYBebcUVtfePbKtK7mt3rzF7kAN/VbDCFm71Xfy3UJNOA++AoUb6w1mEHzOWgR+eRbS+HWOi0rcGxRrPcWh04Cdn7tSeYnl788fRI/+ihO/9QM9kmq7KZYp3Me8hSTZ5cQotvdH78lBPeCtLwtWr4lkxQnOYhjsHllwFOzZ+wQBl8G1lvXDgZmjfa0YE5FjLvga2wIWsRl8LBCL1vI1wED9MCAwEAAaNRME8wCwYDVR0PBAQDAgGGMA8GA1UdEwEB/wQFMAMBAf8wHQYDVR0OBBYEFM1iceRhvf497LJAYNOBdd06rGvGMBAGCSsGAQQBgjcVAQQDAgEAMA0GCSqGSIb3DQEBBQUAA4IBAQBMnc1+IyCAHCjP8PHJ3xHKsmlTo/JfDLNlnC9U4RxQKuBVF8QXvqiTUUaqhu0kZC9PE46wtBScfEO+LU5jUmzb1nAXWUdbolqzx5Z6tg31LQ3ZZDqv0FQ60RNotvo4DgXr4Pww90ybX+LuZ3v4Yup0r3JUTNT6Xovs67gngSyYjvfKoFGWc8YXifn0U5c/V8PbVShJc09KNypnhMUTvsbJ7glHYr+osup85V8k2zu4dDWw4YWPipdIjud4Z4nL5aQC7FtXobnHlrfB6eVdjpmmpyWaHbDO1jtrM/K+SeEt1oeBuXaup/zNs8Z2Mq9NUFJsLQ2yvddQ5dN1Y59dzQqZ";
        internal static string MIC_SHA2 = @"MIIG/DCCBOSgAwIBAgIRAJWSu4zurVokprj3HX0yO1owDQYJKoZIhvcNAQELBQAwgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMB4XDTE0MDQxNTE2MjkyMFoXDTM5MDQxNTE2MjkyMFowgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMIICIjANBgkqhkiG9w0BAQEFAAOCAg8AMIICCgKCAgEAuKxaewgw2XB6afUf4zeVThQDl/G9xj56UoT+8KbW7BeIjkUevwlUmK5/j4HQaIuNg7g9oiQaU2Gt7WM/fTR8p/PkQT7yzuY0uLzSxUO3d8LxBnFRhz/5Vnk6cfWcsZUwCEgU/LHrnVuRjIYsffdc3YDgUJkcbnnxRq6zTF9BG2xH3f3C68C4Y3yERae5MCukpNELXh6GctRR2FkShFeITzJUZSguCEJJAj5qYW3rakJud4XjFFVgMnl6+78PYxvlAA8oFQrUbAywWq6Lzn6zcpo+OZuWfF7NFVGEcAtDuN1oyvst+H68f6giZ4+dKI4dBcrFkYJ+ptf98+Dev/Ij6onjOLgVgE/6LwprDIVY7X0vdqGG7Nbh6gaeugCG5/mYtIVkHhwPK+KcTPETYZJDYxT3rUIahaYh1Qp+LfEDXTJI2XGKey9lBkmFgdGpZY65p3xvrYW+NHccbtPsR+swcuuGRV7UP/ndmRX08GiaMTfKrkR7V5RvferDiQ/vezfq2hDPHizFaqxtImTUu8wFvXGbo11hsrqLCaKQxZToonYp7ECVYFDueuL7E6Up4cXler1qLvp3w+QZVR4r58IKvxVrtHaRiZUsbDa335dAlWjgaJI8QWZ4HOHVZLQjrX+JkjDPJTMHNxuMEkElrCSF3rXqUKZ/JMvqKeY16jQDaH0CAwEAAaOCAScwggEjMA4GA1UdDwEB/wQEAwIBhjAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBR+8Iftsbid+wiDb6QW/fG4rGKbATCB4AYDVR0jBIHYMIHVgBR+8Iftsbid+wiDb6QW/fG4rGKbAaGBqaSBpjCBozELMAkGA1UEBhMCVk4xMzAxBgNVBAoMKk1pbmlzdHJ5IG9mIEluZm9ybWF0aW9uIGFuZCBDb21tdW5pY2F0aW9uczE8MDoGA1UECwwzTmF0aW9uYWwgQ2VudHJlIG9mIERpZ2l0YWwgU2lnbmF0dXJlIEF1dGhlbnRpY2F0aW9uMSEwHwYDVQQDDBhWaWV0bmFtIE5hdGlvbmFsIFJvb3QgQ0GCEQCVkruM7q1aJKa49x19MjtaMA0GCSqGSIb3DQEBCwUAA4ICAQBNNunXKvYvaxzgOPbKsmJLZ1gqHpJeHzT74IzBHDgp8bgbLDtqH+PZV+w7DwvfZD8xuFKQJz9v5TDpz/CYwrhA+BUsxyMbzS6Kv1lNa42Ja63BlEQ1AAVY+ZX3mFbVumOV43kLQgzQayYKPolq1o7Qxz3l2zgzhg4o436Vfek8Lrh/WcP5ezyC8Tt7VCaUOl/fuSaCPYvZbV7bZw/Eyj4xK1ud7Uq2Op54vSTegoh0+ZW28SQEgH49BjyjQTv56sTRolWZ4WxbHtbBJwTj7vliksebvvljoRYo9wg29AuY/Arw3NNhTyIbUFO75colaaF8i+5aAvmPQzfIk9m1bzK15VOk8t8QnV8i4I42jDLbVzbZFQZHbLL8gj+LTHVZc9sfKmfhkH2HDsngb6UvKDuWHB5+XQ5QoSiyGVJ0MeUYohPI6cghZXbIflHGyse9hbARM7Ubrisf/P//FDLlJ3UL7+aLIk9fw6n7Wy0WcgN+QxjfdxUM9VSCx705+uX/aN4y0g5LMNChDOzpBYUg6smm8A0W2LIAMw0Q9U9TLnHO8Ovw3ikuO5rfTSWwbYmyt15NsFp8LM/Q0Nu9QqaMNNy23YbQZZlfFormI9ioWEpjDbWqU9YyH6oHpGjsBbSoR4G0IUsfxaDdE3CXIx48pRolSddeayvR5sdOsNrhJOAFwg==";
        internal static string BCY_SHA1 = @"MIID+DCCAuCgAwIBAgIJAP8wOuTpCsHtMA0GCSqGSIb3DQEBBQUAMGsxCzAJBgNVBAYTAlZOMR0wGwYDVQQKDBRCYW4gQ28geWV1IENoaW5oIHBodTE9MDsGA1UEAww0Q28gcXVhbiBjaHVuZyB0aHVjIHNvIGNodXllbiBkdW5nIENoaW5oIHBodSAoUm9vdENBKTAeFw0xMDAzMTAwNTQ1NTdaFw0zMDAzMDUwNTQ1NTdaMGsxCzAJBgNVBAYTAlZOMR0wGwYDVQQKDBRCYW4gQ28geWV1IENoaW5oIHBodTE9MDsGA1UEAww0Q28gcXVhbiBjaHVuZyB0aHVjIHNvIGNodXllbiBkdW5nIENoaW5oIHBodSAoUm9vdENBKTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBANrzvexkvgul4dRUnV6GMcvLdenKrrzYnVpzIp78ijBMqWcG+cu+AJS2GbqYdbsO6JnaNLSxuxpM7Uejiwi2QBTe2NXIy4TtkadbIjPlQHUIetTYeLTESUw0vOEuwtAM2PVmoSpdEPFw4o06E3/MCtiM0fSRuyyXM8uu0EyYqUowFJbEDERqqlPeU0okutsgzUFtZkG/TM6WE97FMbA4KC5stxG8SHCe4YFNrQIaM8Ozemd11MIJaSHSvrv+EWR1TDeg02U18qB3aiaamSX2M7B3JMKedOoBo1UQkLc/ePqG2kKHVbc2p1mePX5n1etCpM6+RUjpzvdkcihxxAUjJAcCAwEAAaOBnjCBmzAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBTZFxtRoxe3nvwt22H6eQD/WHSdXDAfBgNVHSMEGDAWgBTZFxtRoxe3nvwt22H6eQD/WHSdXDAOBgNVHQ8BAf8EBAMCAQYwOAYDVR0fBDEwLzAtoCugKYYnaHR0cDovL2NhLmdvdi52bi9wa2kvcHViL2NybC9yb290Y2EuY3JsMA0GCSqGSIb3DQEBBQUAA4IBAQAbivpvhtC3w/9gWAh34UovGuSUwFDQOcmUTExhhJiADI18E49WBTeN1iC7oZhb1aFRQzW9e6NNgkSrCy5pik1gkdOtgB+qx2b3s9CCj8VNywlADH9ziMmXPgyJLv0n9TqBj7yTWT85Yc49er0nsDdvxSBqlJiiu/SGD6ZMda/mztJnkrteTAka2zw2i46rcwTSURjyYEJfpj/joxEcCqAubXwIdteNWjMhz07MrPXDa7OGdn7ppLpZEIHmSCZR+ULILtrd3cTDAzRlIP9bNzg1wc0bf4IY9ErVFZAPlnx6wxxIIOWp+JBRpf1TiKu73Q990Pmcpk92bAk68y20xRIl";
        internal static string BCY_SHA2 = @"MIIFpzCCA4+gAwIBAgIIO2WwoDAG+aswDQYJKoZIhvcNAQELBQAwYTELMAkGA1UEBhMCVk4xIzAhBgNVBAoMGkJhbiBDxqEgeeG6v3UgQ2jDrW5oIHBo4bunMS0wKwYDVQQDDCRSb290Q0EgY2h1ecOqbiBkw7luZyBDaMOtbmggcGjhu6cgRzIwHhcNMTgwODIyMDczNjM5WhcNNDgwODE0MDczNjM5WjBhMQswCQYDVQQGEwJWTjEjMCEGA1UECgwaQmFuIEPGoSB54bq/dSBDaMOtbmggcGjhu6cxLTArBgNVBAMMJFJvb3RDQSBjaHV5w6puIGTDuW5nIENow61uaCBwaOG7pyBHMjCCAiIwDQYJKoZIhvcNAQEBBQADggIPADCCAgoCggIBAKU35IPgByE9Ui+W0oLSZKNRxWLudIJLAicboYFz/2i2nmpEnDdPncAAhCf5NprFHWRwckuP8p+7NS6pRohMlkId6LweFSv7P47IWM1yFYpsiHKk5xWbsgItV5yoQc2sqzS3gzuXGacBlP0h4CZndloIo2kcOiTIhbxFpTwIT/YVdRAyPLIV/5lxKC5r4ET0VIs5wMVsKL29N0g9u4LvJmJez0Cb3v33FZ4mbRk0X0FAQwMwC7KxIoQKnZhTE35yYCEsk4Cp76pYQVMjVAZyeJ1R6YSCuc55LAwUET7o4NAudijZTOJDO7PuUxQcsuv17rdk0pr+AGwi4b03FVQCY6oTclNcwEYVjf2ul3eEMxJKQJ/NNDhpvF9LAf7lpCYsQhbxz10Iqeqzl5On+pSPqNKRncgjPfs0ek/8IpOOyc2diwjxAdFx2xjVrVS07mXM/G//cV8oWmBvgl/QD96gB6YsLc2DyIZuSHQzJGE312hn7/Gdqd+Vj9Pqxytf5+GldxbWB1HQQ/aZD2kFX9A/jQGutd/CTCcs2UCemQnJn261EnViUffQGX3m69n2DwM6O2QluagTxQYONCCEbv4rNy8MTwk7P1Bt8N7QaEIoYXn8GT7XHrS8AaNSa7qON7/TG5TlyfJt5JYp2asGVwBQ5onn1tvVGHiHbscQ8dJB4CUhAgMBAAGjYzBhMA8GA1UdEwEB/wQFMAMBAf8wHwYDVR0jBBgwFoAUd3m69/O9+4YeExpeI1JcqrpurlQwHQYDVR0OBBYEFHd5uvfzvfuGHhMaXiNSXKq6bq5UMA4GA1UdDwEB/wQEAwIBBjANBgkqhkiG9w0BAQsFAAOCAgEAhfZKfj1h6fTUr43i8seYh6EUiEvdVd+D5k8iU5pfqT9CoZG1wm4TszJ6JQyok7c4OApKRYWT/cJkgI814FXN97rdTm/IzX2pU7Agae6j5mY0cozGq8YURYxpsjKdbcxcj6uK3wlHBRA2YsZgy5UJsRK5Qj9+S2jjq5zuQdT+Ir/YLMGidun3Nt9u2O5Xzg0aiAcvJ/6RHzQPl3FjyqHXIPBd4xg+Nlpfd0dQ1TkL/y+ykrTvdWlm0Hd0jCd49vRzL58lyqYs6dp1teaNy/yd0MlH9O8dDKW30ccu9YA93wiDBZ/4koxLFn5ftRFz7P1Az2f5MA3jZPRuvn6Gv95dOBW4IfnkB+uOno5b4sLMC4gwSAq4w8fdDW/D4QPY/kHily0oj0JYlE8eY79/Sxz9VhPgfCol0K9YHiCCOdpmg+oUWmpq+/zrEE7uc7+KUpQNTjxB+0c10kESKdK+jOrJQlWmKegDzZ8+fM9AMkveSw22T9VJ0t8sllQalFb0Y6kpszMD45vkp4Pc5MaoyJPfWMG4cAoPI0C8C8WGte4D1UzmlfdTyD+ZWO4Fb9xaHUhyewx6CAcDyH5sTjoN1kZNie6aWQVg9RihjCzFStpnyCIlbZiEep2bFDQhper6yHEhGtym8MtqT220YJ25NXofQ+5+r+NfbtkMVr+VUE5O2Bc=";
    }
    /// <summary>
    /// Hex strings under the same four field names as nListRootCA, so entries there and here pair
    /// up by name. They differ in length and two keep a leading 00, so trimming or padding them
    /// changes the text.
    /// </summary>
    class nListRootCALabel
    {
        internal static string MIC_SHA1 = "1be4738a1f3ec08f479fa6cf35c59822";
        internal static string MIC_SHA2 = "009592bb8ceead5a24a6b8f71d7d323b5a";
        internal static string BCY_SHA1 = "00ff303ae4e90ac1ed";
        internal static string BCY_SHA2 = "3b65b0a03006f9ab";
    }

    /// <summary>
    /// Public class with no members, so an instance carries no data.
    /// </summary>
    public class nListSignature
    {
    }


    /// <summary>
    /// Pairs an index and name with two certificates, X509 and X509_TSA; the setters accept any
    /// value, null included, without checks.
    /// </summary>
    public class ListSignature
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public X509Certificate2 X509 { get; set; }
        public X509Certificate2 X509_TSA { get; set; }
    }

    /// <summary>
    /// Text with integer bold, italics and size settings; the class sets no range on these values,
    /// so how each one is read depends on the consuming code.
    /// </summary>
    public class brivaDorNote
    {
        public string Content { get; set; }
        public int TypeBold { get; set; }
        public int TypeItalics { get; set; }
        public int Size { get; set; }
    }


}
