/*
 * Checks a direct payment link callback's skey by recomputing it from the callback fields and the
 * merchant secret key. It hashes tranID, orderid, status, domain, amount and currency with MD5,
 * joined without separators. It then hashes paydate, domain, that first hash, appcode and the
 * secret key.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace SelreVik.ServiceInterface
{
    public static class RazerDirectPayCallbackCrypto
    {
        public static bool VerifyCheckSum(RazerDirectPaymentLinkCallback request, string merchantSecretKey)
        {
            string skeyResult = GenerateCheckSumFromRequest(request, merchantSecretKey);
            string requestSkey = request.skey;
            // String.Equals is ordinal and case-sensitive, so an uppercase skey fails against the
            // lowercase hex built here. A null skey yields false.
            bool isValid = skeyResult.Equals(requestSkey);
            return isValid;
        }

        public static string GenerateCheckSumFromRequest(RazerDirectPaymentLinkCallback request, string merchantSecretKey)
        {
            string domain = request.domain;
            string amount = request.amount;
            string frontText = request.tranID + request.orderid + request.status + domain + amount + request.currency;
            string md5FirstCheckSum = GetMD5HashData(frontText);
            string backText = request.paydate + domain + md5FirstCheckSum + request.appcode + merchantSecretKey;
            string result = GetMD5HashData(backText);
            return result;
        }

        /// <summary>
        /// Input is encoded as ASCII, so any non-ASCII character becomes '?' before hashing.
        /// </summary>
        private static string GetMD5HashData(String data)
        {
            //create new instance of md5
            MD5 md5 = MD5.Create();

            //convert the input text to array of bytes
            byte[] hashData = md5.ComputeHash(Encoding.ASCII.GetBytes(data));

            //create new instance of StringBuilder to save hashed data
            StringBuilder returnValue = new StringBuilder();

            //loop for each byte and add it to StringBuilder
            for (int i = 0; i < hashData.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, giving a 32-character result.
                returnValue.Append(hashData[i].ToString("x2"));
            }
            // return hexadecimal string
            return returnValue.ToString();
        }
    }
}
