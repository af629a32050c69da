/*
 * Serves customer records over ServiceStack: it lists customers, creates them and updates them,
 * each together with its ship-to addresses, and every call needs an authenticated session. Get
 * picks exactly one filter, loads the matching customers, then fills in their addresses in batched
 * IN queries. Both Post handlers run the same sequence. First, database lookups and ship-to checks
 * queue failures as custom rules on one validator. Next, that validator runs once and throws every
 * failure together. Only then do they write the header and addresses in one transaction, and
 * finally they read the stored customer back for the response. Shared helpers turn request address
 * rows into entity rows, keeping creation fields of addresses already stored, and add ship-to
 * failures to the validator.
 */
#region NamespaceAndRefs
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using ServiceStack.Messaging;
using ServiceStack.Web;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Data.SqlClient;
using SmartAccLibrary;
using System;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using System.Net.Http;
using ServiceStack.Text;
#endregion

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomersSimpleService : Service
    {
        /// <summary>
        /// Page size for the unfiltered listing in Get; page n skips (n - 1) * 20 rows, so page 3
        /// starts at the 41st customer in name order.
        /// </summary>
        const int PageCount = 20;
        /// <summary>
        /// Maximum characters for each ship-to text field (address lines, phones, fax, contacts,
        /// attention); a value of exactly 100 characters passes and 101 fails.
        /// </summary>
        const int ShipToAddressTextLength = 100;
        /// <summary>
        /// Maximum length of a ship-to address ID; a GUID string generated in
        /// BuildShipToAddressRecords is 36 characters, so generated IDs stay within it.
        /// </summary>
        const int ShipToAddressIDLength = 40;
        /// <summary>
        /// Most customer IDs placed in one IN list when AttachShipToAddresses loads addresses, so
        /// each query stays bounded however many customers a response holds.
        /// </summary>
        const int ShipToAddressInListLimit = 500;

        /// <summary>
        /// Returns customers chosen by one filter, tried in this order: EditDate, then
        /// AcCustomerID, then MobileNo, then a page of all customers by name. Only the last branch
        /// is paged; the filtered branches return every match. Each returned customer gets its
        /// ship-to addresses attached before the response is built.
        /// </summary>
        [RequiredPermission("Customer-Setup.GET")]
        public CustomersSimpleResponse Get(CustomersSimple request)
        {
            List<AcCustomerSimple> recList = null;

            // EditDate wins over every other filter: a request with both EditDate and AcCustomerID
            // returns all customers edited on or after that moment and ignores the ID.
            if (request.EditDate.HasValue)
            {
                // Copied into a plain local so the query compares against a DateTime value rather
                // than the nullable request property.
                DateTime dtmEditDate = (DateTime)request.EditDate;
                recList = Db.Select(Db.From<AcCustomerSimple>()
                                  .Where(o => o.EditDate >= dtmEditDate)
                                  .OrderBy(p => p.AcCustomerName));
            }
            else if (request.AcCustomerID != null)
            {
                // Exact match on the customer ID, unpaged.
                recList = Db.Select(Db.From<AcCustomerSimple>()
                                  .Where(o => o.AcCustomerID == request.AcCustomerID)
                                  .OrderBy(p => p.AcCustomerID));
            }
            else if (request.MobileNo != null)
            {
                // Every customer whose MobileNo equals the request value is returned, unpaged.
                recList = Db.Select(Db.From<AcCustomerSimple>()
                                  .Where(o => o.MobileNo == request.MobileNo)
                                  .OrderBy(p => p.MobileNo));
            }
            else
            {
                // A missing Page counts as page 1. Example: Page = 2 gives Skip(20).Take(20), the
                // 21st to 40th customers in name order.
                recList = Db.Select(Db.From<AcCustomerSimple>()
                                  .OrderBy(p => p.AcCustomerName)
                                  .Skip(((request.Page ?? 1) - 1) * PageCount)
                                  .Take(PageCount));
            }

            // With no customers the response is returned without a customer list, and no address
            // query is made.
            if (recList.Count == 0)
                return new CustomersSimpleResponse();

            // Fills ShipToAddresses on each customer in the list in place, so the list returned
            // below already carries them.
            AttachShipToAddresses(recList);

            return new CustomersSimpleResponse { Customers = recList };
        }

        #region add/update
        /// <summary>
        /// Creates a customer with its ship-to addresses. Every check is queued as a rule on one
        /// validator and the validator runs once, so the caller gets all problems in a single
        /// error. Nothing is written unless every check passes.
        /// </summary>
        [RequiresAnyPermission("Customer-Setup.ADD")]

        public object Post(CreateCustomerSimple request)
        {         

            //set header and detail into object
            AcCustomerSimple docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();
            // Fresh entity filled field by field below; any field not assigned keeps the default
            // of AcCustomer.
            AcCustomer recHeader = new AcCustomer();            

            //set validation options
            CustomerSimple_Add_Validator validateCheck = new CustomerSimple_Add_Validator();

            ValidationResult checker = new ValidationResult();

            //validate that the record not exists
            IDbCommand dbCmd = this.Db.CreateCommand();
            // The table name is a constant interpolated into the SQL; the ID itself goes in as a
            // parameter. ExecuteScalar returns null when no row matches, and each lookup below
            // uses that to tell whether a row exists.
            dbCmd.CommandText = $"SELECT 1 As Record FROM {"AcCustomer"} WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;

            var param = dbCmd.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            dbCmd.Parameters.Add(param);

            // Runs immediately, before any validation, so every lookup costs one round trip
            // whether or not earlier ones failed.
            Object objResult = dbCmd.ExecuteScalar();

            // For create, a found row is the failure case. The failure is not raised here: a
            // Custom rule is queued on the validator and only fires when Validate runs below,
            // together with all other failures.
            if (objResult != null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        // Reported under the IsExists property name, with the customer ID as
                        // attempted value and RecordExists as error code.
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Record already exists. AcCustomerID: {r.CustomerRecord.AcCustomerID}";

                        var failure = new ValidationFailure(propName, error, r.CustomerRecord.AcCustomerID, "RecordExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Term
            IDbCommand dbCmdTerm = this.Db.CreateCommand();
            // Each foreign key is checked the same way; a missing row queues a RecordNotExists
            // failure naming the unknown ID.
            dbCmdTerm.CommandText = $"SELECT 1 As Record FROM {"AcTerm"} WHERE AcTermID = @AcTermID";
            dbCmdTerm.CommandType = CommandType.Text;

            var paramTerm = dbCmdTerm.CreateParam("AcTermID", docHeader.AcTermID, typeof(string));
            dbCmdTerm.Parameters.Add(paramTerm);

            Object objResultTerm = dbCmdTerm.ExecuteScalar();

            if (objResultTerm == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The message reads the ID from docHeader captured by the closure, while
                        // the attempted value is the customer ID, so every lookup failure carries
                        // the same attempted value.
                        var error = $"Term not exists. Term ID: {docHeader.AcTermID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Area
            IDbCommand dbCmdArea = this.Db.CreateCommand();
            // Same existence check for the area.
            dbCmdArea.CommandText = $"SELECT 1 As Record FROM {"AcArea"} WHERE AcAreaID = @AcAreaID";
            dbCmdArea.CommandType = CommandType.Text;

            var paramArea = dbCmdArea.CreateParam("AcAreaID", docHeader.AcAreaID, typeof(string));
            dbCmdArea.Parameters.Add(paramArea);

            Object objResultArea = dbCmdArea.ExecuteScalar();

            if (objResultArea == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Area not exists. Area ID: {docHeader.AcAreaID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Salesman
            IDbCommand dbCmdSalesman = this.Db.CreateCommand();
            // Same existence check for the salesman.
            dbCmdSalesman.CommandText = $"SELECT 1 As Record FROM {"AcSalesman"} WHERE AcSalesmanID = @AcSalesmanID";
            dbCmdSalesman.CommandType = CommandType.Text;

            var paramSalesman = dbCmdSalesman.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
            dbCmdSalesman.Parameters.Add(paramSalesman);

            Object objResultSalesman = dbCmdSalesman.ExecuteScalar();

            if (objResultSalesman == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Customer Group
            IDbCommand dbCmdCusGroup = this.Db.CreateCommand();
            // Same existence check for the customer group.
            dbCmdCusGroup.CommandText = $"SELECT 1 As Record FROM {"AcCusGroup"} WHERE AcCusGroupID = @AcCusGroupID";
            dbCmdCusGroup.CommandType = CommandType.Text;

            var paramCusGroup = dbCmdCusGroup.CreateParam("AcCusGroupID", docHeader.AcCusGroupID, typeof(string));
            dbCmdCusGroup.Parameters.Add(paramCusGroup);

            Object objResultCusGroup = dbCmdCusGroup.ExecuteScalar();

            if (objResultCusGroup == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Customer Group not exists. Customer Group ID: {docHeader.AcCusGroupID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Customer User Define Group
            IDbCommand dbCmdCusUDGroup = this.Db.CreateCommand();
            // Same existence check for the user-defined customer group.
            dbCmdCusUDGroup.CommandText = $"SELECT 1 As Record FROM {"AcCusUDGroup"} WHERE AcCusUDGroupID = @AcCusUDGroupID";
            dbCmdCusUDGroup.CommandType = CommandType.Text;

            var paramCusUDGroup = dbCmdCusUDGroup.CreateParam("AcCusUDGroupID", docHeader.AcCusUDGroupID, typeof(string));
            dbCmdCusUDGroup.Parameters.Add(paramCusUDGroup);

            Object objResultCusUDGroup = dbCmdCusUDGroup.ExecuteScalar();

            if (objResultCusUDGroup == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Customer User Define Group not exists. Customer User Define Group ID: {docHeader.AcCusUDGroupID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Ethnic (Race)
            IDbCommand dbCmdMemberEthnic = this.Db.CreateCommand();
            // Same existence check for the member ethnic group.
            dbCmdMemberEthnic.CommandText = $"SELECT 1 As Record FROM {"AcMemberEthnic"} WHERE AcMemberEthnicID = @AcMemberEthnicID";
            dbCmdMemberEthnic.CommandType = CommandType.Text;

            var paramMemberEthnic = dbCmdMemberEthnic.CreateParam("AcMemberEthnicID", docHeader.AcMemberEthnicID, typeof(string));
            dbCmdMemberEthnic.Parameters.Add(paramMemberEthnic);

            Object objResultMemberEthnic = dbCmdMemberEthnic.ExecuteScalar();

            if (objResultMemberEthnic == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {docHeader.AcMemberEthnicID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Income
            IDbCommand dbCmdMemberIncome = this.Db.CreateCommand();
            // Same existence check for the member income band.
            dbCmdMemberIncome.CommandText = $"SELECT 1 As Record FROM {"AcMemberIncome"} WHERE AcMemberIncomeID = @AcMemberIncomeID";
            dbCmdMemberIncome.CommandType = CommandType.Text;

            var paramMemberIncome = dbCmdMemberIncome.CreateParam("AcMemberIncomeID", docHeader.AcMemberIncomeID, typeof(string));
            dbCmdMemberIncome.Parameters.Add(paramMemberIncome);

            Object objResultMemberIncome = dbCmdMemberIncome.ExecuteScalar();

            if (objResultMemberIncome == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Income not exists. Member Income ID: {docHeader.AcMemberIncomeID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Occupation
            IDbCommand dbCmdMemberOccupation = this.Db.CreateCommand();
            // Same existence check for the member occupation.
            dbCmdMemberOccupation.CommandText = $"SELECT 1 As Record FROM {"AcMemberOccupation"} WHERE AcMemberOccupationID = @AcMemberOccupationID";
            dbCmdMemberOccupation.CommandType = CommandType.Text;

            var paramMemberOccupation = dbCmdMemberOccupation.CreateParam("AcMemberOccupationID", docHeader.AcMemberOccupationID, typeof(string));
            dbCmdMemberOccupation.Parameters.Add(paramMemberOccupation);

            Object objResultMemberOccupation = dbCmdMemberOccupation.ExecuteScalar();

            if (objResultMemberOccupation == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Occupation not exists. Member Occupation ID: {docHeader.AcMemberOccupationID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //version 1.0, e-invoice TIN validation start here
            string strEInvoiceRegType = docHeader.EInvoiceRegType ?? "BRN";
            // A missing registration type is treated as BRN, the same default written to the
            // record below, so the check and the stored value agree.
            string strEInvoiceRegTIN = docHeader.EInvoiceRegTIN;

            // Only a TIN the helper reports as a general TIN is checked against the registration
            // type; other TINs skip this step.
            if (EInvoiceMYSHelper.IsGeneralTIN(strEInvoiceRegTIN))
            {
                if (!EInvoiceMYSHelper.IsValidGeneralTINByRegistrationType(strEInvoiceRegType, strEInvoiceRegTIN))
                {
                    // Unlike the lookup failures, this one is attached to the
                    // CustomerRecord.EInvoiceRegTIN property path and carries the TIN and
                    // registration type in its message.
                    validateCheck
                        .RuleFor(f => f.CustomerRecord.EInvoiceRegTIN)
                        .Custom((value, context) =>
                        {
                            context.AddFailure("The General TIN " + strEInvoiceRegTIN + " is not allowed for the given Registration Type: " + strEInvoiceRegType + ".");
                        });
                }                
            }            
            //version 1.0, e-invoice TIN validation end here


            //validate ship to addresses
            ValidateShipToAddresses(validateCheck, docHeader.AcCustomerID, request.Customer.CustomerRecord.ShipToAddresses);

            //validate
            checker = validateCheck.Validate(request.Customer);

            // Failures from the lookups, the TIN check, the ship-to checks and the validator's own
            // rules arrive here together; ToException throws them as one validation error, so an
            // invalid request reaches no database write.
            if (!checker.IsValid)
            {
                throw checker.ToException();
            }

            //user name validation required
            string strAcUserID = "WEB API";

            //get company setting
            List<AcCompany> recCompany = null;

            // The first company row supplies the default currency for the new customer; only its
            // AcCurrencyID is used.
            recCompany = Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            //assign values to db object
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            recHeader.AcCustomerName = docHeader.AcCustomerName;
            recHeader.AcTermID = docHeader.AcTermID;
            recHeader.AcAreaID = docHeader.AcAreaID;
            recHeader.AcCusGroupID = docHeader.AcCusGroupID;
            recHeader.AcCusUDGroupID = docHeader.AcCusUDGroupID;
            recHeader.BillingAddress1 = docHeader.BillingAddress1;
            recHeader.BillingAddress2 = docHeader.BillingAddress2;
            recHeader.BillingAddress3 = docHeader.BillingAddress3;
            recHeader.BillingAddress4 = docHeader.BillingAddress4;
            recHeader.BillingTel1 = docHeader.BillingTel1;
            recHeader.BillingTel2 = docHeader.BillingTel2;
            recHeader.BillingFax1 = docHeader.BillingFax1;
            recHeader.BillingFax2 = docHeader.BillingFax2;
            recHeader.BillingPostalCode = docHeader.BillingPostalCode;
            recHeader.BillingContact1 = docHeader.BillingContact1;
            recHeader.BillingContact2 = docHeader.BillingContact2;
            recHeader.BillingEmail = docHeader.BillingEmail;
            recHeader.BillingHomePage = docHeader.BillingHomePage;
            recHeader.IsActive = docHeader.IsActive;
            recHeader.Notes = docHeader.Notes;
            // CreateBy and EditBy both get the fixed user ID set above.
            recHeader.CreateBy = strAcUserID;
            // CreateDate is stamped with the server's local time, while EditDate is copied from
            // the request.
            recHeader.CreateDate = System.DateTime.Now;
            recHeader.EditBy = strAcUserID;
            recHeader.EditDate = docHeader.EditDate;
            // A new record starts at Stamp 0; the update handler adds 1 on each save.
            recHeader.Stamp = 0;

            //v3.17 - properties required
            recHeader.AcCustomerNickName = docHeader.AcCustomerNickName;
            recHeader.DateOfBirth = docHeader.DateOfBirth;
            recHeader.IsMember = docHeader.IsMember;
            recHeader.Gender = docHeader.Gender;
            recHeader.MemberNo = docHeader.MemberNo;
            recHeader.MobileNo = docHeader.MobileNo;
            recHeader.IdentityNo = docHeader.IdentityNo;
            recHeader.MemberJoinDate = docHeader.MemberJoinDate;
            recHeader.MemberExpireDate = docHeader.MemberExpireDate;
            // The marriage date is not taken from the request; each new customer gets this fixed
            // date.
            recHeader.MemberMarriageDate = new DateTime(1899, 01, 01);
            recHeader.AcMemberEthnicID = docHeader.AcMemberEthnicID;
            recHeader.AcMemberIncomeID = docHeader.AcMemberIncomeID;
            recHeader.AcMemberOccupationID = docHeader.AcMemberOccupationID;
            // Point balances start at zero on create, and the update handler does not assign them.
            recHeader.MemberPointBalance = 0;
            recHeader.MemberPointAccumulated = 0;
            recHeader.PriceCode = docHeader.PriceCode;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            // GST and business registration fields are not taken from the request on create; they
            // are stored as "N" and empty strings.
            recHeader.IsGSTRegister = "N";
            recHeader.GSTRegisterNumber = "";
            recHeader.BusinessRegisterNumber = "";
            // Indexes the first row of the company query, so the customer inherits that company's
            // currency.
            recHeader.AcCurrencyID = recCompany[0].AcCurrencyID; // default to the company setting value

            //v3.18
            recHeader.IsAllowPrintStatement = "Y";
            recHeader.IsAllowExceedCreditTerm = "Y";
            recHeader.IsAllowExceedCreditLimit = "Y";
            recHeader.LocalCreditLimit = 0;
            recHeader.LocalBalanceAmount = 0;
            recHeader.AcTaxID = "";
            recHeader.IsAllowCreditSalesForPOS = "N";
            recHeader.MemberNotes = docHeader.MemberNotes;
            recHeader.AcINCardPackageID = "";
            // The new customer is recorded as its own parent.
            recHeader.AcCustomerIDParentID = docHeader.AcCustomerID;
            recHeader.TaxSLTRegistrationNo = "";
            recHeader.TaxSVTRegistrationNo = "";
            recHeader.AcTaxIDSST = "";
            recHeader.SSTExemptionCertNumber = "";

            // Two default styles are used in this block: ?? replaces only null, so an empty string
            // for EInvoiceIsNotApplicable, EInvoiceIsMalaysian, EInvoiceRegType or
            // EInvoiceAddressPostalZone is stored empty, while the IsNullOrEmpty checks also
            // replace "". Example: EInvoiceRegNumber "" becomes "NA", but
            // EInvoiceAddressPostalZone "" stays "".
            recHeader.EInvoiceIsNotApplicable = docHeader.EInvoiceIsNotApplicable ?? "N";
            // Without a registered name the customer name is used, so the e-invoice name is never
            // left empty.
            recHeader.EInvoiceRegName = !string.IsNullOrEmpty(docHeader.EInvoiceRegName) ? docHeader.EInvoiceRegName : docHeader.AcCustomerName;
            // A missing TIN is stored as this fixed TIN instead of empty.
            recHeader.EInvoiceRegTIN = !string.IsNullOrEmpty(docHeader.EInvoiceRegTIN) ? docHeader.EInvoiceRegTIN : "EI00000000010";
            recHeader.EInvoiceRegNumber = !string.IsNullOrEmpty(docHeader.EInvoiceRegNumber) ? docHeader.EInvoiceRegNumber : "NA";
            recHeader.EInvoiceIsMalaysian = docHeader.EInvoiceIsMalaysian ?? "N";
            recHeader.EInvoiceRegType = docHeader.EInvoiceRegType ?? "BRN";
            recHeader.EInvoiceRegSSTNumber = !string.IsNullOrEmpty(docHeader.EInvoiceRegSSTNumber) ? docHeader.EInvoiceRegSSTNumber : "NA";
            recHeader.EInvoiceRegTourismTaxRegNumber = !string.IsNullOrEmpty(docHeader.EInvoiceRegTourismTaxRegNumber) ? docHeader.EInvoiceRegTourismTaxRegNumber : "NA";
            // Copied as given, with no default.
            recHeader.EInvoiceRegEmail = docHeader.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID = !string.IsNullOrEmpty(docHeader.AcEInvoiceSupplierMSICID) ? docHeader.AcEInvoiceSupplierMSICID : "00000";
            recHeader.EInvoiceRegBusinessActivityDescription = !string.IsNullOrEmpty(docHeader.EInvoiceRegBusinessActivityDescription) ? docHeader.EInvoiceRegBusinessActivityDescription : "Not Applicable";
            recHeader.EInvoiceRegContactNumber = !string.IsNullOrEmpty(docHeader.EInvoiceRegContactNumber) ? docHeader.EInvoiceRegContactNumber : "NA";

            recHeader.EInvoiceAddressLine0 = !string.IsNullOrEmpty(docHeader.EInvoiceAddressLine0) ? docHeader.EInvoiceAddressLine0 : "NA";
            recHeader.EInvoiceAddressLine1 = docHeader.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2 = docHeader.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone = docHeader.EInvoiceAddressPostalZone ?? "NA";
            recHeader.EInvoiceAddressCityName = !string.IsNullOrEmpty(docHeader.EInvoiceAddressCityName) ? docHeader.EInvoiceAddressCityName : "NA";
            recHeader.AcEInvoiceAddressStateID = !string.IsNullOrEmpty(docHeader.AcEInvoiceAddressStateID) ? docHeader.AcEInvoiceAddressStateID : "17"; //NOT APPLICABLE
            recHeader.AcEInvoiceAddressCountryID = !string.IsNullOrEmpty(docHeader.AcEInvoiceAddressCountryID) ? docHeader.AcEInvoiceAddressCountryID : "MYS";

            // TIN validation flags are stored as "N" for each customer created here.
            recHeader.EInvoiceIsEnabledTINValidation = "N";
            //Version 1.0, e-invoice TIN validation here
            recHeader.EInvoiceIsEnabledTINValidation = "N";
            recHeader.EInvoiceIsEnabledAutoTINValidation = "N";
            recHeader.EInvoiceIsTINValidateSuccess = "N";


            // An empty dictionary means no stored address can match, so every row is built as new:
            // CreateBy is this user, CreateDate is now and Stamp is 0. A null request list gives
            // an empty list and no inserts.
            List<AcCusShipToAddress> recShipToAddresses = BuildShipToAddressRecords(request.Customer.CustomerRecord.ShipToAddresses, recHeader.AcCustomerID, strAcUserID, new Dictionary<string, AcCusShipToAddress>(StringComparer.OrdinalIgnoreCase));

            // Header and addresses are written in one transaction. If any statement throws before
            // Commit, leaving the using block disposes the transaction uncommitted, so neither the
            // customer nor any address is kept.
            using (var dbTrans = Db.OpenTransaction())
            {
                // Header first, then the address rows that refer to its ID.
                Db.Save(recHeader);

                foreach (var recShipToAddress in recShipToAddresses)
                {
                    Db.Insert(recShipToAddress);
                }

                dbTrans.Commit();
            }

            //output
            var output = new CustomerSimple();

            // Reading back from the database returns the stored values, including the defaults
            // filled in above, instead of echoing the request.
            output.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);
            // Addresses are reloaded and sorted by ItemDisplaySeq for the response.
            output.CustomerRecord.ShipToAddresses = GetShipToAddresses(recHeader.AcCustomerID);

            return new CreateCustomerSimpleResponse { Customer = output };
        }


        /// <summary>
        /// Updates an existing customer. Validation works as in the create handler: lookups and
        /// ship-to checks queue rules, and one Validate call reports them all. The stored row is
        /// then loaded and overwritten with the request's fields, so columns not assigned here keep
        /// their stored values.
        /// </summary>
        [RequiresAnyPermission("Customer-Setup.UPDATE")]
        public object Post(UpdateCustomerSimple request)
        {
            //set header and detail into object
            AcCustomerSimple docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();
            AcCustomer recHeader = new AcCustomer();

            //set validation options
            CustomerSimple_Update_Validator validateCheck = new CustomerSimple_Update_Validator();

            ValidationResult checker = new ValidationResult();

            //validate that the record exists
            IDbCommand dbCmd = this.Db.CreateCommand();
            dbCmd.CommandText = $"SELECT 1 As Record FROM {"AcCustomer"} WHERE AcCustomerID = @AcCustomerID";
            dbCmd.CommandType = CommandType.Text;

            var param = dbCmd.CreateParam("AcCustomerID", docHeader.AcCustomerID, typeof(string));
            dbCmd.Parameters.Add(param);

            Object objResult = dbCmd.ExecuteScalar();

            // Here the failure case is reversed: a missing customer row fails with
            // RecordNotExists.
            if (objResult == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Record not exists. AcCustomerID: {r.CustomerRecord.AcCustomerID}";

                        var failure = new ValidationFailure(propName, error, r.CustomerRecord.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Term
            IDbCommand dbCmdTerm = this.Db.CreateCommand();
            // The foreign-key checks below match those of the create handler, each queuing a
            // RecordNotExists failure for an unknown ID.
            dbCmdTerm.CommandText = $"SELECT 1 As Record FROM {"AcTerm"} WHERE AcTermID = @AcTermID";
            dbCmdTerm.CommandType = CommandType.Text;

            var paramTerm = dbCmdTerm.CreateParam("AcTermID", docHeader.AcTermID, typeof(string));
            dbCmdTerm.Parameters.Add(paramTerm);

            Object objResultTerm = dbCmdTerm.ExecuteScalar();

            if (objResultTerm == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Term not exists. Term ID: {docHeader.AcTermID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Area
            IDbCommand dbCmdArea = this.Db.CreateCommand();
            // Area check.
            dbCmdArea.CommandText = $"SELECT 1 As Record FROM {"AcArea"} WHERE AcAreaID = @AcAreaID";
            dbCmdArea.CommandType = CommandType.Text;

            var paramArea = dbCmdArea.CreateParam("AcAreaID", docHeader.AcAreaID, typeof(string));
            dbCmdArea.Parameters.Add(paramArea);

            Object objResultArea = dbCmdArea.ExecuteScalar();

            if (objResultArea == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Area not exists. Area ID: {docHeader.AcAreaID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Salesman
            IDbCommand dbCmdSalesman = this.Db.CreateCommand();
            // Salesman check.
            dbCmdSalesman.CommandText = $"SELECT 1 As Record FROM {"AcSalesman"} WHERE AcSalesmanID = @AcSalesmanID";
            dbCmdSalesman.CommandType = CommandType.Text;

            var paramSalesman = dbCmdSalesman.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(string));
            dbCmdSalesman.Parameters.Add(paramSalesman);

            Object objResultSalesman = dbCmdSalesman.ExecuteScalar();

            if (objResultSalesman == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Salesman not exists. Salesman ID: {docHeader.AcSalesmanID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Customer Group
            IDbCommand dbCmdCusGroup = this.Db.CreateCommand();
            // Customer group check.
            dbCmdCusGroup.CommandText = $"SELECT 1 As Record FROM {"AcCusGroup"} WHERE AcCusGroupID = @AcCusGroupID";
            dbCmdCusGroup.CommandType = CommandType.Text;

            var paramCusGroup = dbCmdCusGroup.CreateParam("AcCusGroupID", docHeader.AcCusGroupID, typeof(string));
            dbCmdCusGroup.Parameters.Add(paramCusGroup);

            Object objResultCusGroup = dbCmdCusGroup.ExecuteScalar();

            if (objResultCusGroup == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Customer Group not exists. Customer Group ID: {docHeader.AcCusGroupID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Customer User Define Group
            IDbCommand dbCmdCusUDGroup = this.Db.CreateCommand();
            // User-defined customer group check.
            dbCmdCusUDGroup.CommandText = $"SELECT 1 As Record FROM {"AcCusUDGroup"} WHERE AcCusUDGroupID = @AcCusUDGroupID";
            dbCmdCusUDGroup.CommandType = CommandType.Text;

            var paramCusUDGroup = dbCmdCusUDGroup.CreateParam("AcCusUDGroupID", docHeader.AcCusUDGroupID, typeof(string));
            dbCmdCusUDGroup.Parameters.Add(paramCusUDGroup);

            Object objResultCusUDGroup = dbCmdCusUDGroup.ExecuteScalar();

            if (objResultCusUDGroup == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Customer User Define Group not exists. Customer User Define Group ID: {docHeader.AcCusUDGroupID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Ethnic (Race)
            IDbCommand dbCmdMemberEthnic = this.Db.CreateCommand();
            // Member ethnic group check.
            dbCmdMemberEthnic.CommandText = $"SELECT 1 As Record FROM {"AcMemberEthnic"} WHERE AcMemberEthnicID = @AcMemberEthnicID";
            dbCmdMemberEthnic.CommandType = CommandType.Text;

            var paramMemberEthnic = dbCmdMemberEthnic.CreateParam("AcMemberEthnicID", docHeader.AcMemberEthnicID, typeof(string));
            dbCmdMemberEthnic.Parameters.Add(paramMemberEthnic);

            Object objResultMemberEthnic = dbCmdMemberEthnic.ExecuteScalar();

            if (objResultMemberEthnic == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {docHeader.AcMemberEthnicID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Income
            IDbCommand dbCmdMemberIncome = this.Db.CreateCommand();
            // Member income band check.
            dbCmdMemberIncome.CommandText = $"SELECT 1 As Record FROM {"AcMemberIncome"} WHERE AcMemberIncomeID = @AcMemberIncomeID";
            dbCmdMemberIncome.CommandType = CommandType.Text;

            var paramMemberIncome = dbCmdMemberIncome.CreateParam("AcMemberIncomeID", docHeader.AcMemberIncomeID, typeof(string));
            dbCmdMemberIncome.Parameters.Add(paramMemberIncome);

            Object objResultMemberIncome = dbCmdMemberIncome.ExecuteScalar();

            if (objResultMemberIncome == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Income not exists. Member Income ID: {docHeader.AcMemberIncomeID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate foreign object Member Occupation
            IDbCommand dbCmdMemberOccupation = this.Db.CreateCommand();
            // Member occupation check.
            dbCmdMemberOccupation.CommandText = $"SELECT 1 As Record FROM {"AcMemberOccupation"} WHERE AcMemberOccupationID = @AcMemberOccupationID";
            dbCmdMemberOccupation.CommandType = CommandType.Text;

            var paramMemberOccupation = dbCmdMemberOccupation.CreateParam("AcMemberOccupationID", docHeader.AcMemberOccupationID, typeof(string));
            dbCmdMemberOccupation.Parameters.Add(paramMemberOccupation);

            Object objResultMemberOccupation = dbCmdMemberOccupation.ExecuteScalar();

            if (objResultMemberOccupation == null)
            {
                validateCheck
                    .RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var error = $"Member Occupation not exists. Member Occupation ID: {docHeader.AcMemberOccupationID}";

                        var failure = new ValidationFailure(propName, error, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                );
            }

            //validate ship to addresses
            ValidateShipToAddresses(validateCheck, docHeader.AcCustomerID, request.Customer.CustomerRecord.ShipToAddresses);


            //validate
            checker = validateCheck.Validate(request.Customer);
            // Any failure, including an unknown customer ID, stops the update here, before the
            // stored row is loaded.
            if (!checker.IsValid)
            {
                throw checker.ToException();
            }

            //user name validation required
            string strAcUserID = "WEB API";

            //get company setting
            List<AcCompany> recCompany = null;

            recCompany = Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            //retrieve db object
            recHeader = Db.Single<AcCustomer>(x => x.AcCustomerID == docHeader.AcCustomerID);

            //assign values to db object
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            // Fields assigned below replace the stored ones. CreateBy, CreateDate, currency,
            // member points, marriage date, the e-invoice fields and the other fields set only on
            // create are written back as loaded.
            recHeader.AcCustomerName = docHeader.AcCustomerName;
            recHeader.AcTermID = docHeader.AcTermID;
            recHeader.AcAreaID = docHeader.AcAreaID;
            recHeader.AcCusGroupID = docHeader.AcCusGroupID;
            recHeader.AcCusUDGroupID = docHeader.AcCusUDGroupID;
            recHeader.BillingAddress1 = docHeader.BillingAddress1;
            recHeader.BillingAddress2 = docHeader.BillingAddress2;
            recHeader.BillingAddress3 = docHeader.BillingAddress3;
            recHeader.BillingAddress4 = docHeader.BillingAddress4;
            recHeader.BillingTel1 = docHeader.BillingTel1;
            recHeader.BillingTel2 = docHeader.BillingTel2;
            recHeader.BillingFax1 = docHeader.BillingFax1;
            recHeader.BillingFax2 = docHeader.BillingFax2;
            recHeader.BillingPostalCode = docHeader.BillingPostalCode;
            recHeader.BillingContact1 = docHeader.BillingContact1;
            recHeader.BillingContact2 = docHeader.BillingContact2;
            recHeader.BillingEmail = docHeader.BillingEmail;
            recHeader.BillingHomePage = docHeader.BillingHomePage;
            recHeader.IsActive = docHeader.IsActive;
            recHeader.Notes = docHeader.Notes;
            recHeader.EditBy = strAcUserID;
            recHeader.EditDate = docHeader.EditDate;
            // Stamp counts saves: a stored Stamp of 4 is written back as 5.
            recHeader.Stamp = recHeader.Stamp + 1;

            //v3.17 - properties required
            recHeader.AcCustomerNickName = docHeader.AcCustomerNickName;
            recHeader.DateOfBirth = docHeader.DateOfBirth;
            recHeader.IsMember = docHeader.IsMember;
            recHeader.Gender = docHeader.Gender;
            recHeader.MemberNo = docHeader.MemberNo;
            recHeader.MobileNo = docHeader.MobileNo;
            recHeader.IdentityNo = docHeader.IdentityNo;
            recHeader.MemberJoinDate = docHeader.MemberJoinDate;
            recHeader.MemberExpireDate = docHeader.MemberExpireDate;
            recHeader.AcMemberEthnicID = docHeader.AcMemberEthnicID;
            recHeader.AcMemberIncomeID = docHeader.AcMemberIncomeID;
            recHeader.AcMemberOccupationID = docHeader.AcMemberOccupationID;
            recHeader.PriceCode = docHeader.PriceCode;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;

            // A null ShipToAddresses list leaves stored addresses untouched. Any non-null list,
            // even an empty one, replaces the whole stored set.
            if (request.Customer.CustomerRecord.ShipToAddresses != null)
            {
                // Stored addresses are keyed by ID ignoring case, so a request row with "ab12"
                // matches a stored "AB12" and keeps its creation fields.
                Dictionary<string, AcCusShipToAddress> existingShipToAddresses = Db.Select<AcCusShipToAddress>(x => x.AcCustomerID == recHeader.AcCustomerID).ToDictionary(x => x.AcCusShipToAddressID, x => x, StringComparer.OrdinalIgnoreCase);
                // Rows matching a stored address keep CreateBy and CreateDate and get Stamp + 1;
                // the others are built as new with Stamp 0.
                var recShipToAddresses = BuildShipToAddressRecords(request.Customer.CustomerRecord.ShipToAddresses, recHeader.AcCustomerID, strAcUserID, existingShipToAddresses);

                using (var dbTrans = Db.OpenTransaction())
                {
                    Db.Save(recHeader);

                    if (recShipToAddresses != null)
                    {
                        // All stored addresses of the customer are deleted and the built rows
                        // inserted, in the same transaction as the header save, so addresses left
                        // out of the request are removed. Example: stored A and B, request A and
                        // C; afterwards A (Stamp raised) and C (new) remain.
                        Db.Delete<AcCusShipToAddress>(x => x.AcCustomerID == recHeader.AcCustomerID);

                        foreach (var recShipToAddress in recShipToAddresses)
                        {
                            Db.Insert(recShipToAddress);
                        }
                    }

                    dbTrans.Commit();
                }
            }
            else
            {
                using (var dbTrans = Db.OpenTransaction())
                {
                    // Only the header is saved; addresses are left as stored.
                    Db.Save(recHeader);

                    dbTrans.Commit();
                }
            }

            var output = new CustomerSimple();

            // The response is read back from the database, as in the create handler.
            output.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);
            output.CustomerRecord.ShipToAddresses = GetShipToAddresses(recHeader.AcCustomerID);

            // The update response also carries a Success message in its status.
            return new UpdateCustomerSimpleResponse
            {
                Customer = output,
                ResponseStatus =
                {
                    Message = "Success"
                }
            };
        }
        #endregion

        #region shared
        /// <summary>
        /// Loads one customer's addresses, then sorts them by ItemDisplaySeq in memory after the
        /// query returns.
        /// </summary>
        List<AcCusShipToAddressSimple> GetShipToAddresses(string strAcCustomerID)
        {
            return Db.Select<AcCusShipToAddressSimple>(x => x.AcCustomerID == strAcCustomerID)
                                                     .OrderBy(x => x.ItemDisplaySeq)
                                                     .ToList();
        }

        /// <summary>
        /// Maps request rows to entity rows for the given customer without writing anything. The
        /// dictionary decides whether a row updates a stored address: a match keeps its CreateBy
        /// and CreateDate and raises its Stamp; no match makes a new row.
        /// </summary>
        List<AcCusShipToAddress> BuildShipToAddressRecords(List<AcCusShipToAddressSimple> reqShipToAddresses, string strAcCustomerID, string strAcUserID, Dictionary<string, AcCusShipToAddress> existingShipToAddresses)
        {
            var recShipToAddresses = new List<AcCusShipToAddress>();

            // A null request list gives an empty list rather than null.
            if (reqShipToAddresses == null)
                return recShipToAddresses;

            foreach (var reqShipToAddress in reqShipToAddresses)
            {
                var recShipToAddress = new AcCusShipToAddress();
                AcCusShipToAddress existingShipToAddress = null;

                // Rows without an ID never match a stored address.
                if (!string.IsNullOrEmpty(reqShipToAddress.AcCusShipToAddressID))
                {
                    existingShipToAddresses.TryGetValue(reqShipToAddress.AcCusShipToAddressID, out existingShipToAddress);
                }

                bool blnExisting = (existingShipToAddress != null);

                // A blank ID gets a new GUID string, so each such row becomes a distinct new
                // address; a given ID is kept even when no stored row matches it.
                recShipToAddress.AcCusShipToAddressID = !string.IsNullOrEmpty(reqShipToAddress.AcCusShipToAddressID) ? reqShipToAddress.AcCusShipToAddressID : System.Guid.NewGuid().ToString();
                // The customer ID comes from the caller, not from the request row, so every built
                // row belongs to this customer.
                recShipToAddress.AcCustomerID = strAcCustomerID;
                recShipToAddress.ItemDisplaySeq = reqShipToAddress.ItemDisplaySeq;
                recShipToAddress.ShipToAddress1 = reqShipToAddress.ShipToAddress1;
                recShipToAddress.ShipToAddress2 = reqShipToAddress.ShipToAddress2;
                recShipToAddress.ShipToAddress3 = reqShipToAddress.ShipToAddress3;
                recShipToAddress.ShipToAddress4 = reqShipToAddress.ShipToAddress4;
                recShipToAddress.ShipToPhone1 = reqShipToAddress.ShipToPhone1;
                recShipToAddress.ShipToPhone2 = reqShipToAddress.ShipToPhone2;
                recShipToAddress.ShipToFax = reqShipToAddress.ShipToFax;
                recShipToAddress.ShipToContact1 = reqShipToAddress.ShipToContact1;
                recShipToAddress.ShipToContact2 = reqShipToAddress.ShipToContact2;
                recShipToAddress.ShipToAttention = reqShipToAddress.ShipToAttention;
                // Creation fields come from the matched stored row when there is one, otherwise
                // from this user and the current time.
                recShipToAddress.CreateBy = blnExisting ? existingShipToAddress.CreateBy : strAcUserID;
                recShipToAddress.CreateDate = blnExisting ? existingShipToAddress.CreateDate : (DateTime?)DateTime.Now;
                recShipToAddress.EditBy = strAcUserID;
                // EditDate is set to now for each row, new or matched.
                recShipToAddress.EditDate = (DateTime?)DateTime.Now;
                // Example: a matched stored row at Stamp 2 is written with Stamp 3.
                recShipToAddress.Stamp = blnExisting ? (existingShipToAddress.Stamp + 1) : 0;

                recShipToAddresses.Add(recShipToAddress);
            }

            return recShipToAddresses;
        }

        /// <summary>
        /// Fills ShipToAddresses of each listed customer, ordered by ItemDisplaySeq, querying at most
        /// ShipToAddressInListLimit customer IDs per IN list.
        /// </summary>
        void AttachShipToAddresses(List<AcCustomerSimple> customers)
        {
            // Null or empty IDs are dropped, and IDs differing only in case are queried once.
            // Example: 1,234 distinct IDs go out as three queries of 500, 500 and 234.
            var ids = customers.Select(c => c.AcCustomerID).Where(id => !string.IsNullOrEmpty(id)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var rows = new List<AcCusShipToAddressSimple>();
            for (int i = 0; i < ids.Count; i += ShipToAddressInListLimit)
            {
                // The next slice of at most ShipToAddressInListLimit IDs, starting at offset i.
                var chunk = ids.Skip(i).Take(ShipToAddressInListLimit).ToList();
                rows.AddRange(Db.Select<AcCusShipToAddressSimple>(x => Sql.In(x.AcCustomerID, chunk)));
            }
            // The lookup ignores case to match the Distinct above, so an address stored under
            // "c001" attaches to customer "C001".
            var byCustomer = rows.ToLookup(x => x.AcCustomerID, StringComparer.OrdinalIgnoreCase);
            // Each customer gets a list, possibly empty: a lookup returns an empty sequence for a
            // missing key, and a null customer ID is looked up as "". A customer appearing twice
            // gets the same addresses twice.
            foreach (var customer in customers)
                customer.ShipToAddresses = byCustomer[customer.AcCustomerID ?? ""].OrderBy(x => x.ItemDisplaySeq).ToList();
        }

        /// <summary>
        /// Adds a failure for every shipping row whose ID or text is too long, and for an ID given
        /// twice. A null list passes.
        /// </summary>
        void ValidateShipToAddresses(AbstractValidator<CustomerSimple> validateCheck, string strAcCustomerID, List<AcCusShipToAddressSimple> shipToAddresses)
        {
            if (shipToAddresses == null)
                return;

            // IDs are compared ignoring case, the same way the update handler matches stored
            // addresses.
            var seenIDs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Row numbers in messages count from 1 in request order.
            int intRowNo = 0;
            foreach (var row in shipToAddresses)
            {
                intRowNo++;
                // A null row gets one failure and no further checks.
                if (row == null)
                {
                    AddShipToAddressFailure(validateCheck, strAcCustomerID, $"Shipping detail row {intRowNo}: the row is empty.");
                    continue;
                }
                // The ID length check runs on each non-null row, with the tighter ID limit.
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "AcCusShipToAddressID", row.AcCusShipToAddressID, ShipToAddressIDLength);
                // HashSet.Add returns false for an ID already seen, so the second and later
                // occurrences are flagged, not the first. Empty IDs are exempt, since each one
                // gets its own GUID in BuildShipToAddressRecords.
                if (!string.IsNullOrEmpty(row.AcCusShipToAddressID) && !seenIDs.Add(row.AcCusShipToAddressID))
                    AddShipToAddressFailure(validateCheck, strAcCustomerID, $"Shipping detail row {intRowNo}: AcCusShipToAddressID {row.AcCusShipToAddressID} is given more than once.");
                // Each over-long field adds its own failure, so one row can yield several
                // messages.
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToAddress1", row.ShipToAddress1, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToAddress2", row.ShipToAddress2, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToAddress3", row.ShipToAddress3, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToAddress4", row.ShipToAddress4, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToPhone1", row.ShipToPhone1, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToPhone2", row.ShipToPhone2, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToFax", row.ShipToFax, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToContact1", row.ShipToContact1, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToContact2", row.ShipToContact2, ShipToAddressTextLength);
                ValidateShipToAddressLength(validateCheck, strAcCustomerID, intRowNo, "ShipToAttention", row.ShipToAttention, ShipToAddressTextLength);
            }
        }

        /// <summary>
        /// Null and values at or under the limit pass. Example: 101 characters against a limit of
        /// 100 adds a failure naming the field and row.
        /// </summary>
        void ValidateShipToAddressLength(AbstractValidator<CustomerSimple> validateCheck, string strAcCustomerID, int intRowNo, string strFieldName, string strValue, int intMaxLength)
        {
            if (strValue == null || strValue.Length <= intMaxLength)
                return;

            AddShipToAddressFailure(validateCheck, strAcCustomerID, $"Shipping detail row {intRowNo}: {strFieldName} must not exceed {intMaxLength} characters.");
        }

        /// <summary>
        /// Registers a one-off Custom rule per failure; the message and customer ID are captured by
        /// the closure, and the failure appears only when the validator runs, so this must be
        /// called before Validate.
        /// </summary>
        void AddShipToAddressFailure(AbstractValidator<CustomerSimple> validateCheck, string strAcCustomerID, string strErrorMessage)
        {
            validateCheck
                .RuleFor(r => r)
                .Custom((r, context) =>
                {
                    // Every ship-to failure is reported under the ShipToAddresses property with
                    // the customer ID as attempted value and the ShipToAddressInvalid error code.
                    var propName = context.ParentContext.PropertyChain.BuildPropertyName("ShipToAddresses");
                    var failure = new ValidationFailure(propName, strErrorMessage, strAcCustomerID, "ShipToAddressInvalid");
                    context.AddFailure(failure);
                }
            );
        }
        #endregion
    }
}
