/*
 * Reads per-company e-invoice settings and related master records through the connection passed to
 * the constructor, and decides whether e-invoicing applies to a document date. IsEnableEInvoiceMYS
 * fetches the settings row with GetCompanySystemSetting and then runs the private date check, so a
 * company with no settings row gives false rather than an exception. Each lookup method runs one
 * parameterized query and returns a row, a list, a string or null. The static helpers convert Y/N
 * flags and compare tax identification values against fixed codes without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.lib.EInvoiceMYS
{
    public class EInvoiceMYSHelper
    {
        #region Internal methods
        /// <summary>
        /// The connection comes from the caller and is never opened, closed or disposed here, so
        /// every query runs on it in whatever state the caller left it.
        /// </summary>
        private readonly IDbConnection Db;

        public EInvoiceMYSHelper(IDbConnection db)
        {
            Db = db;
        }
        public string BooleanToStringYN(bool value)
        {
            return value ? "Y" : "N";
        }
        #endregion Internal methods

        #region Public methods
        /// <summary>
        /// The result is true only when a settings row exists, its flag is not "N", and the
        /// document date falls inside the effective from/to range.
        /// </summary>
        public bool IsEnableEInvoiceMYS(DateTime paramDocumentDate, string userDefaultCompanyID)
        {
            var companySetting = GetCompanySystemSetting(userDefaultCompanyID);
            return (companySetting != null) && IsEInvoiceMYSEffective(companySetting, paramDocumentDate);
        }
        public static bool StringYNToBoolean(string value)
        {
            // The comparison ignores case, so "y" and "n" are accepted, while null, empty or any
            // other text throws ArgumentException.
            if(string.Equals(value, "Y", StringComparison.OrdinalIgnoreCase))
                return true;
            else if (string.Equals(value, "N", StringComparison.OrdinalIgnoreCase))
                return false;
            else
                throw new ArgumentException("Invalid input string. Expected 'Y' or 'N'.");
        }
        private bool IsEInvoiceMYSEffective(AcCompanySystemSetting companySetting, DateTime paramDocumentDate)
        {
            // Only an exact uppercase "N" disables the check here, so lowercase "n", null or any
            // other flag value falls through to the date range test.
            if (companySetting.IsEnableEInvoiceMYS == "N")
                return false;

            // Both ends of the range are inclusive, so a document dated exactly on the from or to
            // date counts as effective.
            return companySetting.EInvoiceMYSEffectiveFromDate <= paramDocumentDate && companySetting.EInvoiceMYSEffectiveToDate >= paramDocumentDate;
        }
        public AcCompanySystemSetting GetCompanySystemSetting(string companyId)
        {
            var paramCompanyId = Db.CreateParam("AcCompanyID", companyId);
            // OrmLite's Single returns the first matching row, or null when none matches, which
            // IsEnableEInvoiceMYS relies on.
            return Db.Single<AcCompanySystemSetting>("SELECT *" +
                                                    "  FROM AcCompanySystemSetting " +
                                                    "WHERE AcCompanyID = @AcCompanyID", new[] { paramCompanyId });
        }
        public AcCompany GetAcCompany(string companyId)
        {
            var paramCompanyId = Db.CreateParam("AcCompanyID", companyId);
            return Db.Single<AcCompany>("SELECT * FROM AcCompany WHERE AcCompanyID = @AcCompanyID", new[] { paramCompanyId });
        }
        public AcCustomer GetAcCustomer(string customerId)
        {
            var customerIdParam = Db.CreateParam("AcCustomerID", customerId);
            return Db.Single<AcCustomer>(
                "SELECT * " +
                "FROM AcCustomer " +
                "WHERE AcCustomerID = @AcCustomerID",
                new[] { customerIdParam });
        }
        /// <summary>
        /// The argument is matched against AcSupplierID despite its name.
        /// </summary>
        public AcSupplier GetAcSupplier(string customerId)
        {
            var customerIdParam = Db.CreateParam("AcSupplierID", customerId);
            return Db.Single<AcSupplier>(
                "SELECT * " +
                "FROM AcSupplier " +
                "WHERE AcSupplierID = @AcSupplierID",
                new[] { customerIdParam });
        }
        /// <summary>
        /// Only four columns are selected, so the other properties of each returned AcCustomer keep
        /// their default values. No match gives an empty list.
        /// </summary>
        public List<AcCustomer> GetCustomerSettings(string customerId)
        {
            var customerIdParam = Db.CreateParam("AcCustomerID", customerId);
            var query = "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID " +
                        "FROM AcCustomer " +
                        "WHERE AcCustomerID = @AcCustomerID";

            var result = Db.SqlList<AcCustomer>(query, new[] { customerIdParam });
            return result;
        }
        public MyInvoisEndpoints InitEInvoiceData(string companyId)
        {
            var cmd = Db.CreateCommand();
            // TOP 1 together with the ORDER BY picks the row with the lowest project ID, then the
            // lowest store ID. The company filter is applied to the store, and the join to
            // AcCompany drops projects whose company row is missing.
            cmd.CommandText =
                @"
                SELECT TOP 1 s.EInvoiceVersion 
                FROM AcEInvoiceProjectM a
                JOIN AcEInvoiceStore s ON s.AcEInvoiceStoreID = a.AcEInvoiceStoreID
                JOIN AcCompany c ON c.AcCompanyID = a.AcCompanyID
                WHERE s.AcCompanyID = @AcCompanyID
                ORDER BY a.AcEInvoiceProjectMID, s.AcEInvoiceStoreID";

            cmd.CommandType = CommandType.Text;

            var paramCompanyId = Db.CreateParam("AcCompanyID", companyId);

            cmd.Parameters.Add(paramCompanyId);

            var dt = new DataTable();
            using (var reader = cmd.ExecuteReader())
            {
                dt.Load(reader);
            }

            if (dt.Rows.Count > 0)
            {
                var row1 = dt.Rows[0];
                // Only EInvoiceVersion is filled in; the method returns null when no row matches,
                // so callers must check for that.
                return new MyInvoisEndpoints
                {
                    EInvoiceVersion = row1["EInvoiceVersion"].ToString()
                };
            }

            return null;
        }

        public string GetEInvoiceValidationUUID_ByDocumentNumber(string paramDocumentType, string paramDocumentNumber)
        {
            // "NA" is returned when no transaction matches. With several matches, the first row
            // read is used because the query has no ordering.
            string result = "NA";
            var cmd = Db.CreateCommand();
            cmd.CommandText = @"
            SELECT EInvoiceValidationUUID 
            FROM AcEInvoiceTransactionM 
            WHERE DocumentType = @DocumentType 
              AND DocumentNumber = @DocumentNumber";

            cmd.CommandType = CommandType.Text;

            var paramDocType = Db.CreateParam("DocumentType", paramDocumentType);
            var paramDocNo = Db.CreateParam("DocumentNumber", paramDocumentNumber);
            cmd.Parameters.Add(paramDocType);
            cmd.Parameters.Add(paramDocNo);

            var dt = new DataTable();
            using (var reader = cmd.ExecuteReader())
            {
                dt.Load(reader);
            }

            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0]["EInvoiceValidationUUID"].ToString();
            }

            return result;
        }
        public static bool IsGeneralTIN(string paramValue)
        {
            // This is an exact, case-sensitive match against the four fixed codes, so null or any
            // other value returns false.
            if(paramValue == "EI00000000010" || paramValue == "EI00000000020" || paramValue == "EI00000000030" || paramValue == "EI00000000040")
            {
                return true;
            }
            return false;
        }
        public static bool IsValidGeneralTINByRegistrationType(string paramRegType, string paramTINValue)
        {
            bool result = false;

            // Each registration type accepts its own subset of the codes: one for NRIC, PASSPORT
            // and ARMY, and three for BRN. Any other type, including lowercase or null, returns
            // false.
            if(paramRegType == "NRIC") { if(paramTINValue == "EI00000000010") { result = true; } }
            else if (paramRegType == "PASSPORT") { if(paramTINValue == "EI00000000020") { result = true; } }
            else if (paramRegType == "BRN") { if (paramTINValue == "EI00000000010" || paramTINValue == "EI00000000020" || paramTINValue == "EI00000000030") { result = true; } }
            else if (paramRegType == "ARMY") { if (paramTINValue == "EI00000000040") { result = true; } }

            return result;
        }

        #endregion Public methods
    }
}
