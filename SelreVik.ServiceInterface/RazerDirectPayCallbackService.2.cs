/*
 * Receives Razer payment-link callbacks and records each transaction once. Post looks up the
 * merchant secret for the callback's domain, recomputes the two-stage MD5 checksum and rejects any
 * mismatch. It then converts the request into a database row and checks by transaction ID whether
 * that transaction is already stored. New callbacks are saved and read back to confirm the write,
 * and both new and repeated ones get the acknowledgement string. Small repository classes wrap the
 * OrmLite queries on the callback and invoice-store tables.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;

using ServiceStack;
using ServiceStack.OrmLite;

using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data;
using ServiceStack.DataAnnotations;
using SmartAccLibrary.SmartAcc.Security;
using SmartAccLibrary;
using SmartAccLibrary.SmartAcc.Value;
using Encryption;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Unlike the other services, this one carries no [Authenticate] attribute; a callback is
    /// accepted only when its skey checksum matches.
    /// </summary>
    public class RazerDirectPayCallbackService : Service
    {
        /// <summary>
        /// User name stamped into CreateBy and EditBy of every saved callback row.
        /// </summary>
        private const string _strAcUserID = "WEB API";

        /// <summary>
        /// The plain-text content type makes the returned acknowledgement string go out as the raw
        /// response body.
        /// </summary>
        [AddHeader(ContentType = "text/plain")]
        public object Post(RazerDirectPaymentLinkCallback request)
        {
            // The domain field is used as the merchant ID. An unknown domain gives an empty key,
            // which makes VerifyCheckSum return false and ends in a 400.
            string MerchantSecretKey = GetRazerMerchantSecretKeyByMerchantID(request.domain);
            if (RazerDirectPayCallbackCrypto.VerifyCheckSum(request, MerchantSecretKey) == false)
            {
                throw HttpError.BadRequest("Bad Request - CheckSum Failed", "CheckSum verification failed. Please ensure your checksum(skey) result is correct.");
            }

            // Conversion runs before the duplicate check, so an unparsable amount or paydate
            // throws here even for a callback that is already stored.
            var requestInPOCO = AdaptRequestToPOCO(request);

            // The transaction ID, not the orderid field, is the key used for duplicate detection
            // and read-back.
            string orderID = requestInPOCO.tranID;

            if (string.IsNullOrWhiteSpace(orderID))
            {
                throw HttpError.BadRequest("Bad Request - Order ID null", "Order ID is null. Order ID is mandatory");
            }

            AcRazerDirectPaymentLinkCallbackRepo repo = new AcRazerDirectPaymentLinkCallbackRepo(Db);

            // A repeated callback for a transaction that is already stored is acknowledged without
            // being inserted again.
            if(repo.GetRecordByTranId(orderID) != null)
            {
                return "CBTOKEN:MPSTATOK";
            }

            repo.InsertRecord(requestInPOCO);

            // The row is read back after saving to confirm the write, since InsertRecord's return
            // value is not checked.
            var savedRecord = repo.GetRecordByTranId(orderID);

            if (null == savedRecord)
            {
                throw new HttpError(HttpStatusCode.InternalServerError,
                    "InternalServerError - Database not saved record", "Database did not saved callback request information record. Operation aborted.");
            }
            
            return "CBTOKEN:MPSTATOK"; // As per Razer Merchant Services documentation, if success, must return this string (with the "CBTOKEN:")
        }

        /// <summary>
        /// Returns the MerchantKey of whichever invoice-store row the select yields first.
        /// </summary>
        private string GetRazerMerchantVerifyKey()
        {
            AcRazerInvoiceStoreRepo repoInvoiceStore = new AcRazerInvoiceStoreRepo(Db);

            return repoInvoiceStore.GetFirstRecord().MerchantKey;
        }

        /// <summary>
        /// Returns the decrypted secret key of the invoice store whose MerchantID matches, or an
        /// empty string when there is no match.
        /// </summary>
        private string GetRazerMerchantSecretKeyByMerchantID(string MerchantID)
        {
            AcRazerInvoiceStoreRepo repoInvoiceStore = new AcRazerInvoiceStoreRepo(Db);

            //get AcRazerInvoiceStore
            AcRazerInvoiceStore recordInvoiceStore = repoInvoiceStore.GetRecordByMerchantID(MerchantID);
            if (recordInvoiceStore == null)
            {
                return string.Empty;
            }

            var _security = new SmartAccSecurity(SmartAccSecureKey.SmartTripleDesKey(), SmartAccSecureKey.SmartTripleDesIV());
            string _MerchantSecretKey = string.Empty;

            // If decryption throws, the stored value is returned unchanged.
            try
            {
                _MerchantSecretKey = DecryptData(recordInvoiceStore.MerchantSecretKey);
            }
            catch (Exception exDecrypt)
            {
                _MerchantSecretKey = recordInvoiceStore.MerchantSecretKey;
            }

            return _MerchantSecretKey;

        }

        /// <summary>
        /// Treats the input as Base64, decrypts it with the library's Rijndael provider and a key
        /// built from a constant string, and returns the result as a string.
        /// </summary>
        public string DecryptData(string sEncryptData)
        {
            //--start --Decrypt
            Symmetric crypto = new Symmetric(Encryption.Symmetric.Provider.Rijndael, true);
            Data _key = new Encryption.Data("ENCRYPTION_KEY_PLACEHOLDER");
            Data _Encrypted_data = new Data();
            _Encrypted_data.Base64 = sEncryptData;
            return crypto.Decrypt(_Encrypted_data, _key).ToString();
        }

        /// <summary>
        /// Copies the callback fields into the entity one to one, except amount and paydate, which
        /// are parsed. It also stamps the create and edit audit fields with the local time.
        /// </summary>
        private AcRazerDirectPaymentLinkCallback AdaptRequestToPOCO(RazerDirectPaymentLinkCallback request)
        {
            var payment = new AcRazerDirectPaymentLinkCallback()
            {
                nbcb = request.nbcb // string

            };


            // Parsed with the invariant culture, so a dot is the decimal separator; a malformed
            // amount throws FormatException and a null one throws ArgumentNullException.
            decimal amountConvertToDecimal = decimal.Parse(request.amount, System.Globalization.CultureInfo.InvariantCulture);

            payment.amount = amountConvertToDecimal;

            payment.orderid = request.orderid; // string
            payment.tranID = request.tranID; // string
            payment.domain = request.domain; // string
            payment.status = request.status; // string
            payment.appcode = request.appcode; // string
            payment.error_code = request.error_code; // string
            payment.error_desc = request.error_desc; // string
            payment.skey = request.skey; // string
            payment.currency = request.currency; // string
            payment.channel = request.channel;
            DateTime paydate = ConvertPayDateStringToDateTime(request.paydate);
            payment.paydate = paydate;
            payment.extraP = request.extraP; // string

            // Sys
            payment.CreateBy = _strAcUserID;
            payment.CreateDate = System.DateTime.Now;

            payment.EditBy = _strAcUserID;
            payment.EditDate = System.DateTime.Now;

            return payment;
        }

        /// <summary>
        /// Parses paydate in the exact pattern yyyy-MM-dd HH:mm:ss with 24-hour time. A null value
        /// raises ArgumentNullException, which derives from ArgumentException and so is wrapped
        /// with the offending text. A value in another format raises FormatException, which passes
        /// through unwrapped.
        /// </summary>
        private static DateTime ConvertPayDateStringToDateTime(string requestPayDate)
        {
            DateTime convertedDateTime = DateTime.MinValue;
            try
            {
                convertedDateTime = DateTime.ParseExact(requestPayDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Unable to parse " + requestPayDate + "(paydate) into DateTime.", ex);
            }

            return convertedDateTime;
        }
    }

    /// <summary>
    /// Recomputes the callback checksum from the request fields and compares it with the skey sent
    /// in the callback.
    /// </summary>
    public static class RazerDirectPayCallbackCrypto
    {
        public static bool VerifyCheckSum(RazerDirectPaymentLinkCallback request, string merchantSecretKey)
        {
            // An empty secret key fails verification outright instead of hashing without one.
            if (string.IsNullOrEmpty(merchantSecretKey))
            {
                return false;
            }

            string dataToClientCheckSum = GenerateCheckSumFromRequest(request, merchantSecretKey);

            string requestCheckSum = request.skey;

            // The comparison is ordinal and case-sensitive, so skey must be lowercase hex to
            // match.
            return dataToClientCheckSum.Equals(requestCheckSum) ? true : false;
        }

        /// <summary>
        /// Applies two rounds of MD5. The first hashes tranID, orderid, status, domain, amount and
        /// currency joined together; the second hashes paydate, domain, the first hex digest,
        /// appcode and the secret key. Amount and paydate are hashed as the raw strings received,
        /// not as the parsed values.
        /// </summary>
        public static string GenerateCheckSumFromRequest(RazerDirectPaymentLinkCallback request, string merchantSecretKey)
        {
            string vdomain = request.domain;
            string vAmount = request.amount;
            string firstMd5 = GetMD5HashData(request.tranID + request.orderid + request.status + vdomain + vAmount + request.currency);
            return GetMD5HashData(request.paydate + vdomain + firstMd5 + request.appcode + merchantSecretKey);
        }

        /// <summary>
        /// Hashes the ASCII bytes of the input and returns 32 lowercase hex characters; any
        /// non-ASCII character is encoded as '?' before hashing.
        /// </summary>
        private static string GetMD5HashData(string data)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            //convert the input text to array of bytes
            byte[] hashData = md5.ComputeHash(Encoding.ASCII.GetBytes(data));

            //create new instance of StringBuilder class
            StringBuilder returnValue = new StringBuilder();

            //loop through each byte in the array
            for (int i = 0; i <= hashData.Length - 1; i++)
            {
                //convert the byte to hexadecimal string
                returnValue.Append(hashData[i].ToString("x2"));
            }

            return returnValue.ToString();

        }
    }

    /// <summary>
    /// Thin wrapper over the callback table that uses the caller's connection and neither opens nor
    /// closes it.
    /// </summary>
    public class AcRazerDirectPaymentLinkCallbackRepo
    {

        private IDbConnection _db;

        public AcRazerDirectPaymentLinkCallbackRepo(IDbConnection db)
        {
            _db = db;
        }

        public bool InsertRecord(AcRazerDirectPaymentLinkCallback callbackResult)
        {
            // OrmLite Save inserts the row, or updates it when its primary key already exists, and
            // returns true when it inserted.
            return _db.Save(callbackResult);
        }

        public AcRazerDirectPaymentLinkCallback GetRecordByTranId(string tranID)
        {
            // When several rows share a transaction ID, the most recently created one is returned;
            // when none exist, the result is null.
            return _db.Select<AcRazerDirectPaymentLinkCallback>(r => r.tranID == tranID).OrderByDescending(r => r.CreateDate).FirstOrDefault();
        }
    }

    /// <summary>
    /// Invoice-store lookups; both methods read the whole table and pick a row in memory.
    /// </summary>
    public class AcRazerInvoiceStoreRepo
    {
        private IDbConnection _db;

        public AcRazerInvoiceStoreRepo(IDbConnection db)
        {
            _db = db;
        }

        public AcRazerInvoiceStore GetFirstRecord()
        {
            return _db.Select<AcRazerInvoiceStore>().FirstOrDefault();
        }

        /// <summary>
        /// Filters in memory after selecting all rows, and returns null when no MerchantID matches.
        /// </summary>
        public AcRazerInvoiceStore GetRecordByMerchantID(string merchantID)
        {
            return _db.Select<AcRazerInvoiceStore>().Where(inv => inv.MerchantID == merchantID).FirstOrDefault();
        }
    }

    /// <summary>
    /// Returns the first row of the merchant-service table, or null when the table is empty.
    /// </summary>
    public class AcRazerMerchantServiceRepo
    {
        private IDbConnection _db;

        public AcRazerMerchantServiceRepo(IDbConnection db)
        {
            _db = db;
        }

        public AcRazerMerchantService GetFirstRecord()
        {
            return _db.Select<AcRazerMerchantService>().FirstOrDefault();
        }
    }
}
