/*
 * Handles payment-link callbacks. Post looks up the merchant's secret key by the callback's
 * domain, checks the checksum, maps the request to a database record and stores it once per
 * tranID, then runs a stored procedure. A repeated callback for a tranID that is already stored
 * gets the same acknowledgement token, with no insert and no procedure call. A failed checksum, a
 * missing tranID or a record that cannot be read back after insert becomes an HTTP error. Amount
 * or paydate values that cannot be parsed throw from the mapping step, before anything is written.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SmartAccLibrary.SmartAcc.Security;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Data;
using System.Globalization;
using System.Net;

namespace SelreVik.ServiceInterface
{
    public class RazerDirectPayCallbackService : Service
    {
        /// <summary>
        /// Written into CreateBy and EditBy of every stored callback record.
        /// </summary>
        private const string _strAcUserID = "WEB API";

        /// <summary>
        /// Success returns only the acknowledgement token string, so the response is plain text.
        /// </summary>
        [AddHeader(ContentType = "text/plain")]
        public object Post(RazerDirectPaymentLinkCallback request)
        {
            string MerchantSecretKey = GetRazerMerchantSecretKeyByMerchantID(request.domain);
            // An unknown domain gives an empty key, which fails here without calling the checksum
            // check.
            bool isValid = !string.IsNullOrEmpty(MerchantSecretKey) && RazerDirectPayCallbackCrypto.VerifyCheckSum(request, MerchantSecretKey);
            //Check checksum
            if (!isValid)
            {
                throw HttpError.BadRequest("Bad Request - CheckSum Failed", "CheckSum verification failed. Please ensure your checksum(skey) result is correct.");
            }
            //Adapt request object to POCO
            AcRazerDirectPaymentLinkCallback recordPOCO = AdaptRequestToPOCO(request);

            // Check if the orderID found in our database
            // First, if no tranID then exit with error
            string tranID = recordPOCO.tranID;
            // A tranID made only of whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(tranID))
            {
                throw HttpError.BadRequest("Bad Request - Order ID null", "Order ID is null. Order ID is mandatory");
            }
            // Second, look up by tranID = OrderID
            AcRazerDirectPaymentLinkCallbackRepo repo = new AcRazerDirectPaymentLinkCallbackRepo(Db);
            // tranID is the duplicate key: the first callback inserts a row, and a later callback
            // with the same tranID finds that row here.
            AcRazerDirectPaymentLinkCallback callbackInfo = repo.GetRecordByTranId(tranID);
            if (callbackInfo != null)
            {
                //Acknowledge that notification is received successfully.
                return "CBTOKEN:MPSTATOK";
            }

            //Insert our record
            repo.InsertRecord(recordPOCO);

            //Check If record been saved into DB or not
            AcRazerDirectPaymentLinkCallback savedRecord = repo.GetRecordByTranId(tranID);
            // Reading the row back before running the stored procedure means the procedure only
            // runs once the callback record can be found.
            if (savedRecord == null) throw new HttpError(HttpStatusCode.InternalServerError, "InternalServerError - Database not saved record", "Database did not saved callback request information record. Operation aborted.");
            // CALL STORED PROCEDURE - Update status in PY & SO 
            var cmd = Db.CreateCommand();
            cmd.CommandText = "EXEC dbo.pfPostRazerDirectPaymentLinkCallback";
            cmd.CommandType = CommandType.Text;
            // The procedure is called with no parameters; the token below is returned only if it
            // completes without throwing.
            cmd.ExecNonQuery();

            return "CBTOKEN:MPSTATOK";
        }

        private string GetRazerMerchantVerifyKey()
        {
            AcRazerInvoiceStoreRepo repo = new AcRazerInvoiceStoreRepo(Db);
            var response = repo.GetFirstRecord();

            return response.MerchantKey;
        }

        private string GetRazerMerchantSecretKeyByMerchantID(string MerchantID)
        {
            AcRazerInvoiceStoreRepo repo = new AcRazerInvoiceStoreRepo(Db);
            // When no store record matches, an empty string is returned, and Post treats that as a
            // checksum failure.
            var response = repo.GetRecordByMerchantID(MerchantID);

            if (response == null)
            {
                return string.Empty;
            }
            SmartAccSecurity objDecrypt = new SmartAccSecurity(SmartAccLibrary.SmartAccSecureKey.SmartTripleDesKey(), SmartAccLibrary.SmartAccSecureKey.SmartTripleDesIV());
            string sDecryptData = string.Empty;
            try
            {
                // If decryption throws, the stored value is returned unchanged instead.
                sDecryptData = DecryptData(response.MerchantSecretKey);

            }
            catch (Exception)
            {
                sDecryptData = response.MerchantSecretKey;
            }

            return sDecryptData;
        }

        public string DecryptData(string sEncryptData)
        {
            // Reads the input as base64 and decrypts it with the library's Rijndael provider,
            // returning the result as a string.
            Encryption.Symmetric objSym = new Encryption.Symmetric(Encryption.Symmetric.Provider.Rijndael, true);
            Encryption.Data objKey = new Encryption.Data("ENCRYPTION_KEY_PLACEHOLDER");
            Encryption.Data objIn = new Encryption.Data();
            objIn.Base64 = sEncryptData;
            Encryption.Data objOut;
            objOut = objSym.Decrypt(objIn, objKey);
            return objOut.ToString();
        }

        private AcRazerDirectPaymentLinkCallback AdaptRequestToPOCO(RazerDirectPaymentLinkCallback request)
        {
            AcRazerDirectPaymentLinkCallback recordPOCO = new AcRazerDirectPaymentLinkCallback();
            recordPOCO.nbcb = request.nbcb;
            // Parsing uses the invariant culture, so "10.50" reads as 10.50 on any server locale;
            // a non-numeric amount throws and ends the request before any database write.
            decimal amount = decimal.Parse(request.amount, System.Globalization.CultureInfo.InvariantCulture);
            recordPOCO.amount = amount;
            recordPOCO.orderid = request.orderid;
            recordPOCO.tranID = request.tranID;
            recordPOCO.domain = request.domain;
            recordPOCO.status = request.status;
            recordPOCO.appcode = request.appcode;
            recordPOCO.error_code = request.error_code;
            recordPOCO.error_desc = request.error_desc;
            recordPOCO.skey = request.skey;
            recordPOCO.currency = request.currency;
            recordPOCO.channel = request.channel;
            DateTime dtPayDate = ConvertPayDateStringToDateTime(request.paydate);
            recordPOCO.paydate = dtPayDate;
            recordPOCO.extraP = request.extraP;
            recordPOCO.CreateBy = _strAcUserID;
            // Create and edit timestamps use local server time and are read separately.
            recordPOCO.CreateDate = DateTime.Now;
            recordPOCO.EditBy = _strAcUserID;
            recordPOCO.EditDate = DateTime.Now;
            return recordPOCO;
        }

        private static DateTime ConvertPayDateStringToDateTime(string requestPayDate)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                string payDateInStr = requestPayDate;
                // Only the exact pattern is accepted, so a value with a 'T' separator or without
                // seconds fails.
                result = DateTime.ParseExact(payDateInStr, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException("Unable to parse " + requestPayDate + "(paydate) into DateTime.", e);
            }
            return result;
        }
    }

}
