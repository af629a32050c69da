/*
 * Receives Razer Merchant Services payment callbacks, checks each one against an MD5 checksum
 * built with the merchant's secret key, stores each transaction once, and replies with the
 * CBTOKEN:MPSTATOK token. Post looks up the key by the callback's domain, verifies the checksum,
 * converts the request into a row, then uses the repositories on the shared Db connection to skip
 * duplicates, insert, and read the row back. The checksum runs before any parsing, so an unsigned
 * or forged callback gets a 400 before its amount or paydate is touched.
 */
using System;
using System.Net;
using EldeNixLibrary;
using EldeNixLibrary.EldeNix;
using EldeNixLibrary.EldeNix.Security;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using System.Data;
using ServiceStack.OrmLite;
using System.Linq;
using System.Data.SqlClient;
using System.Globalization;
using Encryption;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// No authentication attribute is applied; the checksum in Post is the only gate on incoming
    /// callbacks.
    /// </summary>
    public class RazerDirectPayCallbackService : Service   
    {
        /// <summary>
        /// Stamped as both CreateBy and EditBy on each stored callback.
        /// </summary>
        private const string _strAcUserID = "WEB API";


        /// <summary>
        /// The reply is the bare token string, which is why the content type is plain text.
        /// </summary>
        [AddHeader(ContentType = "text/plain")]
        public object Post(RazerDirectPaymentLinkCallback request)
        {
            //Obtain MerchantSecretKey - Encrypt
            string strSecretKey = GetRazerMerchantSecretKeyByMerchantID(request.domain);

            // Performs a Hash-based message authentication code (HMAC) on the string
            if (!RazerDirectPayCallbackCrypto.VerifyCheckSum(request, strSecretKey))
            {
                throw HttpError.BadRequest("Bad Request - CheckSum Failed",
                                           "CheckSum verification failed. Please ensure your checksum(skey) result is correct.");
            }

            // 1.0 Sanitize Request - Convert to POCO Object
            AcRazerDirectPaymentLinkCallback callbackResult = AdaptRequestToPOCO(request);

            // Check TranID empty
            string orderId = callbackResult.tranID;
            // The variable is named orderId but holds tranID, so a blank or whitespace-only tranID
            // is rejected here.
            if (string.IsNullOrWhiteSpace(orderId))
            {
                throw HttpError.BadRequest("Bad Request - Order ID null", 
                                            "Order ID is null. Order ID is mandatory");
            }

            // 2.0 Check Record does not exist in table
            AcRazerDirectPaymentLinkCallbackRepo razerCallbackResultRepo = new AcRazerDirectPaymentLinkCallbackRepo(this.Db);
            // A repeated callback for a stored tranID gets the same success token without a second
            // write.
            bool boolTranRecordExist = razerCallbackResultRepo.GetRecordByTranId(orderId) != null;
            if (boolTranRecordExist)
            {
                return "CBTOKEN:MPSTATOK"; // Exit code
            }

            // 3.0 Insert General Table AcRazerDirectPaymentLinkCallback
            razerCallbackResultRepo.InsertRecord(callbackResult);

            // 3.0 Check :: Ensure Database Record Insert
            boolTranRecordExist = razerCallbackResultRepo.GetRecordByTranId(orderId) != null;
            // The read-back confirms the insert. If it finds nothing, a 500 is returned instead of
            // the token.
            if (!boolTranRecordExist)
            {
                throw new HttpError(HttpStatusCode.InternalServerError, "InternalServerError - Database not saved record"
                                  , "Database did not saved callback request information record. Operation aborted.");
            }

            // 4.0 When all records updated and complete - Return MPSTATOK
            return "CBTOKEN:MPSTATOK";
        }

        /// <summary>
        /// Reads MerchantKey from whichever store row the query returns first, without filtering by
        /// merchant.
        /// </summary>
        private string GetRazerMerchantVerifyKey()
        {
            AcRazerInvoiceStoreRepo repo = new AcRazerInvoiceStoreRepo(this.Db);
            AcRazerInvoiceStore acStore = repo.GetFirstRecord();
            return acStore.MerchantKey;
        }

        /// <summary>
        /// The callback's domain is passed in as the merchant ID. An unknown merchant gives an
        /// empty string, which VerifyCheckSum treats as a failure.
        /// </summary>
        private string GetRazerMerchantSecretKeyByMerchantID(string MerchantID)
        {
            AcRazerInvoiceStoreRepo repo = new AcRazerInvoiceStoreRepo(this.Db);
            AcRazerInvoiceStore acStore = repo.GetRecordByMerchantID(MerchantID);
            if (acStore == null)
                return string.Empty;

            // Process retrieve first time key - could throw Exception if not encrypted
            EldeNixSecurity SA = new EldeNixSecurity(EldeNixSecureKey.SmartTripleDesKey(),
                                                         EldeNixSecureKey.SmartTripleDesIV());

            string strSecretKey = string.Empty;

            // Any exception from decryption, such as bad Base64, falls back to the stored value
            // as-is. This lets both encrypted and plain stored keys work.
            try
            {
                strSecretKey = DecryptData(acStore.MerchantSecretKey);
            }
            catch (Exception ex)
            {
                // Fall back System Flow
                strSecretKey = acStore.MerchantSecretKey;
            }

            return strSecretKey;
        }

        /// <summary>
        /// Decodes the Base64 input, decrypts it with Rijndael under a fixed key, and returns the
        /// result as text.
        /// </summary>
        public string DecryptData(string sEncryptData)
        {
            //Encryption and decryption function
            Symmetric sym = new Symmetric(Symmetric.Provider.Rijndael, true);
            Data key = new Data("DECRYPTION_KEY_PLACEHOLDER");
            Data textData = new Data();
            textData.Base64 = sEncryptData;
            var DecryptedData = sym.Decrypt(textData, key);
            return DecryptedData.ToString();
        }

        // Technical - Sanitize Callback Request
        private AcRazerDirectPaymentLinkCallback AdaptRequestToPOCO(RazerDirectPaymentLinkCallback request)
        {
            AcRazerDirectPaymentLinkCallback callbackResult = new AcRazerDirectPaymentLinkCallback();

            // 1.0 Attach Basic
            callbackResult.nbcb = request.nbcb;

            // With invariant culture and default number styles, "1,000.50" parses to 1000.50. A
            // null or non-numeric amount throws, and the callback is not stored.
            decimal decNumberResult = decimal.Parse(request.amount, CultureInfo.InvariantCulture);
            callbackResult.amount = decNumberResult;

            callbackResult.orderid = request.orderid;
            callbackResult.tranID = request.tranID;
            callbackResult.domain = request.domain;
            callbackResult.status = request.status;
            callbackResult.appcode = request.appcode;
            callbackResult.error_code = request.error_code;
            callbackResult.error_desc = request.error_desc;
            // skey is stored exactly as received, alongside the raw fields it was computed from.
            callbackResult.skey = request.skey;
            callbackResult.currency = request.currency;
            callbackResult.channel = request.channel;

            // 4.0 Datetime conversion .
            DateTime timeParsed = ConvertPayDateStringToDateTime(request.paydate);
            callbackResult.paydate = timeParsed;

            callbackResult.extraP = request.extraP;

            // 5.0 Audit Tracing
            callbackResult.CreateBy = _strAcUserID;
            // CreateDate and EditDate use server local time and come from two separate Now calls.
            callbackResult.CreateDate = DateTime.Now;
            callbackResult.EditBy = _strAcUserID;
            callbackResult.EditDate = DateTime.Now;


            return callbackResult;
        }

        private static DateTime ConvertPayDateStringToDateTime(string requestPayDate)
        {
            DateTime timeParsed = DateTime.MinValue;
            // The layout must match exactly: two-digit month, day, hour, minute and second on a
            // 24-hour clock, so "17:07:00" is accepted but "5:07 PM" is not.
            try { timeParsed = DateTime.ParseExact(requestPayDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
            catch (ArgumentException argEx)
            {
                // A null paydate is rethrown with a message naming paydate. A wrongly formatted
                // string raises FormatException, which this catch does not wrap.
                throw new ArgumentException("Unable to parse " + requestPayDate + "(paydate) into DateTime.", argEx);
            }
            return timeParsed;
        }

    }

    // Razer Helper Class - Cryptography
    public static class RazerDirectPayCallbackCrypto
    {
        public static bool VerifyCheckSum(RazerDirectPaymentLinkCallback request, String merchantSecretKey)
        {
            // An empty or null key never verifies, so an unknown merchant always fails.
            if (string.IsNullOrEmpty(merchantSecretKey))
            {
                return false;
            }

            string locallyGeneratedCheckSum = GenerateCheckSumFromRequest(request, merchantSecretKey);
            string remoteDataCheckSum = request.skey;
            // The comparison is ordinal and case-sensitive against lowercase hex. An uppercase or
            // null skey does not match.
            return locallyGeneratedCheckSum.Equals(remoteDataCheckSum);
        }

        /// <summary>
        /// Performs a Hash-based message authentication code (HMAC) on the string
        /// </summary>
        public static string GenerateCheckSumFromRequest(RazerDirectPaymentLinkCallback request, string merchantSecretKey)
        {
            // REQUEST 1.1 : data value -Section 2.1
            //  Request 1.2: Hash String - Extraction Fields [region Extraction Revision]
            string strDomain = request.domain;
            string strAmount = request.amount;
            // The first round hashes tranID, orderid, status, domain, raw amount and currency
            // concatenated with no separators. A null field contributes nothing, and "10.5" and
            // "10.50" give different hashes.
            string strAmountHash = RazerDirectPayCallbackCrypto.GetMD5HashData(request.tranID + request.orderid + request.status + strDomain + strAmount + request.currency);

            // REQUEST 1.3: Final Hash (with data value)
            return RazerDirectPayCallbackCrypto.GetMD5HashData(request.paydate + strDomain + strAmountHash + request.appcode + merchantSecretKey);
        }

        /// <summary>
        /// Returns 32 lowercase hex characters for MD5's 16 bytes. Input is ASCII-encoded, so
        /// non-ASCII characters hash as '?'.
        /// </summary>
        private static string GetMD5HashData(string data)
        {
            //create new instance of md5
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            //convert the input text to array of bytes
            byte[] hashData = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(data));

            //create new instance of StringBuilder to save hashed data
            System.Text.StringBuilder returnValue = new System.Text.StringBuilder();

            //loop for each byte and add it to StringBuilder
            for (int i = 0; i < hashData.Length; i++)
            {
                // "x2" pads each byte to two digits, so byte 10 becomes "0a" rather than "a".
                returnValue.Append(hashData[i].ToString("x2"));
            }

            // return hexadecimal string
            return returnValue.ToString();
        }
    }


}
