/*
 * Database lookups and rule checks for Malaysian e-invoicing, all run on one IDbConnection.
 * IsEnableEInvoiceMYS reads the company's AcCompanySystemSetting and tests its enable flag and
 * effective date window. Other members fetch company, customer, supplier, e-invoice version and
 * validation UUID data by id. The static TIN checks compare against fixed general TIN values.
 * Lookups return null, or 'NA' for the UUID, when no row matches.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Dynamic;
using ServiceStack.Text;
using System.Net.Http;
using System.Net.Http.Headers;
namespace SelreVik.ServiceInterface.lib.EInvoiceMYS
{
    public class EInvoiceMYSHelper
    {
        private readonly IDbConnection Db;

        public EInvoiceMYSHelper(IDbConnection db)
        {
            Db = db;
        }

        public string BooleanToStringYN(bool value)
        {
            return value ? "Y" : "N";
        }

        public bool IsEnableEInvoiceMYS(DateTime paramDocumentDate, string userDefaultCompanyID)
        {
            // A company with no settings row is treated as not enabled.
            var companySetting = GetCompanySystemSetting(userDefaultCompanyID);
            if (companySetting != null)
            {
                return IsEInvoiceMYSEffective(companySetting, paramDocumentDate);
            }

            return false;
        }

        public static bool StringYNToBoolean(string value)
        {
            // Comparison ignores case. Null, empty or any other value throws ArgumentException, so
            // pass only a Y/N column value.
            if (string.Equals(value, "Y", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (string.Equals(value, "N", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            else
            {
                throw new ArgumentException("Invalid input string. Expected 'Y' or 'N'.");
            }
        }

        private bool IsEInvoiceMYSEffective(AcCompanySystemSetting companySetting, DateTime paramDocumentDate)
        {
            // Only an exact 'N' disables; 'Y', null or any other value falls through to the date
            // test. Both bounds are inclusive, and the time of day is not stripped before
            // comparing.
            if(companySetting.IsEnableEInvoiceMYS == "N")
                return false;
            
            // Ensure the document date is between AcCompanySystemSetting.EInvoiceMYSEffectiveFromDate and AcCompanySystemSetting.EInvoiceMYSEffectiveToDate
            return companySetting.EInvoiceMYSEffectiveFromDate <= paramDocumentDate && companySetting.EInvoiceMYSEffectiveToDate >= paramDocumentDate;
        }

        // Get the AcCompanySystemSetting record based on company id
        public AcCompanySystemSetting GetCompanySystemSetting(string companyId)
        {
            var param = Db.CreateParam("AcCompanyID", companyId);
            string query = "SELECT *" +
                           " FROM AcCompanySystemSetting WHERE AcCompanyID = @AcCompanyID";
            // Single returns the first matching row, or null when none matches.
            return Db.Single<AcCompanySystemSetting>(query, new[] { param });
        }

        // Get the AcCompany record based on company id
        public AcCompany GetAcCompany(string companyId)
        {
            var param = Db.CreateParam("AcCompanyID", companyId);
            string query = @"SELECT * FROM AcCompany WHERE AcCompanyID = @AcCompanyID";
            return Db.Single<AcCompany>(query, new[] { param });
        }

        // Get the AcCustomer record based on customer id
        public AcCustomer GetAcCustomer(string customerId)
        {
            var param = Db.CreateParam("AcCustomerID", customerId);
            string query = @"SELECT * FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            return Db.Single<AcCustomer>(query, new[] { param });
        }
        
        public AcSupplier GetAcSupplier(string customerId)
        {
            // customerId is used as the AcSupplierID value.
            var param = Db.CreateParam("AcSupplierID", customerId);
            string query = @"SELECT * FROM AcSupplier WHERE AcSupplierID = @AcSupplierID";
            return Db.Single<AcSupplier>(query, new[] { param });
        }

        public List<AcCustomer> GetCustomerSettings(string customerId)
        {
            var param = Db.CreateParam("AcCustomerID", customerId);
            // Only four columns are selected, so the other AcCustomer properties in the returned
            // list keep their defaults.
            string query = "SELECT AcCustomerID, AcTermID, AcSalesmanID, AcCurrencyID" +
                            " FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            return Db.SqlList<AcCustomer>(query, new[] { param });
        }

        public MyInvoisEndpoints InitEInvoiceData(string companyId)
        {
            IDbCommand cmd = Db.CreateCommand();
            // The version comes from the first store linked to one of this company's projects,
            // ordered by project id then store id. The join to AcCompany drops projects with no
            // company row. Only EInvoiceVersion is set on the result, and null is returned when
            // nothing matches.
            cmd.CommandText = @"
                SELECT TOP 1 s.EInvoiceVersion 
                FROM AcEInvoiceProjectM a
                JOIN AcEInvoiceStore s ON s.AcEInvoiceStoreID = a.AcEInvoiceStoreID
                JOIN AcCompany c ON c.AcCompanyID = a.AcCompanyID
                WHERE s.AcCompanyID = @AcCompanyID
                ORDER BY a.AcEInvoiceProjectMID, s.AcEInvoiceStoreID";
            cmd.CommandType = CommandType.Text;
            IDbDataParameter p2 = Db.CreateParam("AcCompanyID", companyId);
            cmd.Parameters.Add(p2);
            DataTable table = new DataTable();
            // The reader is disposed once the DataTable has loaded, though only the first row is
            // used afterwards.
            using (var reader = cmd.ExecuteReader())
            {
                table.Load(reader);
            }
            if (table.Rows.Count > 0)
            {
                var row = table.Rows[0];
                var result = new MyInvoisEndpoints
                {
                    EInvoiceVersion = row["EInvoiceVersion"].ToString()
                };

                return result;
            }
            return null;
        }

        public string GetEInvoiceValidationUUID_ByDocumentNumber(string paramDocumentType, string paramDocumentNumber)
        {
            string result = "NA";
            IDbCommand cmd = Db.CreateCommand();
            cmd.CommandText = @"
            SELECT EInvoiceValidationUUID 
            FROM AcEInvoiceTransactionM 
            WHERE DocumentType = @DocumentType 
              AND DocumentNumber = @DocumentNumber";
            cmd.CommandType = CommandType.Text;
            IDbDataParameter p1 = Db.CreateParam("DocumentType", paramDocumentType);
            IDbDataParameter p2 = Db.CreateParam("DocumentNumber", paramDocumentNumber);
            cmd.Parameters.Add(p1);
            cmd.Parameters.Add(p2);
            DataTable table = new DataTable();
            using (var reader = cmd.ExecuteReader())
            {
                table.Load(reader);
            }
            // If several transactions share the type and number, the first row returned is used;
            // with no row the result stays 'NA'.
            if (table.Rows.Count > 0)
            {
                result = table.Rows[0]["EInvoiceValidationUUID"].ToString();
            }
            return result;
        }
        
        public static bool IsGeneralTIN(string paramValue)
        {
            // Exact, case-sensitive comparison against four fixed values; any other string,
            // including null, gives false.
            return paramValue == "EI00000000010" ||
                   paramValue == "EI00000000020" ||
                   paramValue == "EI00000000030" ||
                   paramValue == "EI00000000040";
        }

        public static bool IsValidGeneralTINByRegistrationType(string paramRegType, string paramTINValue)
        {
            // Registration types are compared case-sensitively. NRIC accepts only the value ending
            // 10, PASSPORT only the one ending 20, BRN those ending 10, 20 or 30, and ARMY only
            // the one ending 40. Any other type, including null, yields false.
            bool result = false;
            
            // Validation TIN by RegType
            if (paramRegType == "NRIC") 
            {
                if (paramTINValue == "EI00000000010")
                {
                    result =  true;
                }
            }
            else if (paramRegType == "PASSPORT") 
            {
                if (paramTINValue == "EI00000000020")
                {
                    result =  true;
                }
            }
            else if (paramRegType == "BRN") 
            {
                if (paramTINValue == "EI00000000010" || paramTINValue == "EI00000000020" || paramTINValue == "EI00000000030")
                {
                    result =  true;
                }
            }
            else if (paramRegType == "ARMY") 
            {
                if (paramTINValue == "EI00000000040")
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
