/*
 * Exposes authenticated endpoints that read, create and update customer records, and each endpoint
 * needs its own permission. The read path uses one filter from the request, chosen in a fixed
 * order, or returns a 20-row page sorted by name. Create and update follow the same pattern. They
 * convert the posted record, run one existence query per referenced lookup table, add a custom
 * validation rule for each failed check, and validate once so every failure is reported together.
 * Then they save the full AcCustomer row and read it back as AcCustomerSimple for the response,
 * recording the editor as the fixed name "WEB API".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every method on this service needs an authenticated session, and the permission attribute on
    /// each method is checked on top of that.
    /// </summary>
    [Authenticate]
    public class CustomersSimpleService : Service
    {
        /// <summary>
        /// Page size for the unfiltered listing in Get. The offset is (page - 1) * PageCount.
        /// </summary>
        const int PageCount = 20;

        /// <summary>
        /// Returns customers using the first filter set in the request: EditDate, then
        /// AcCustomerID, then MobileNo. Once an earlier filter is set, any later one is ignored,
        /// and with none set one page is returned. Each branch loads the whole AcCustomerSimple
        /// table with Db.Select, then filters, sorts and pages that list in memory with LINQ.
        /// </summary>
        [RequiredPermission("Customer-Setup.GET")]
        public CustomersSimpleResponse Get(CustomersSimple request)
        {
            List<AcCustomerSimple> customers = null;
            if (request.EditDate != null)
            {
                // Returns rows edited at or after the given date, sorted by name, so a client can
                // pull the changes made since a point in time.
                customers = Db.Select<AcCustomerSimple>().Where(o => o.EditDate >= request.EditDate).OrderBy(p => p.AcCustomerName).ToList();
            }
            else if (request.AcCustomerID != null)
            {
                // Exact match on the customer ID. The result is still a list, so it comes back in
                // Customers like the other branches.
                customers = Db.Select<AcCustomerSimple>().Where(o => o.AcCustomerID == request.AcCustomerID).OrderBy(p => p.AcCustomerID).ToList();
            }
            else if (request.MobileNo != null)
            {
                // Exact match on the mobile number. Every row holding that number is returned, not
                // just the first.
                customers = Db.Select<AcCustomerSimple>().Where(o => o.MobileNo == request.MobileNo).OrderBy(p => p.MobileNo).ToList();
            }
            else
            {
                // A missing Page defaults to 1. For example, Page = 3 gives Skip(40).Take(20),
                // which is rows 41 to 60 by name. Page 0 or below gives a negative Skip, which
                // Enumerable.Skip treats as zero, so the first page comes back.
                var pageNo = request.Page.GetValueOrDefault(1);
                customers = Db.Select<AcCustomerSimple>().OrderBy(p => p.AcCustomerName).Skip((pageNo - 1) * PageCount).Take(PageCount).ToList();
            }

            // When nothing matched, the response is returned with Customers left unset rather than
            // holding an empty list.
            if (customers.Count == 0) return new CustomersSimpleResponse();
            var response = new CustomersSimpleResponse
            {
                Customers = customers
            };
            return response;
        }

        /// <summary>
        /// Creates a customer. The posted ID must not exist yet, and every referenced lookup ID
        /// must exist. If any check fails, a validation exception listing all failures is thrown
        /// before anything is written. Columns the request does not carry get fixed defaults, and
        /// the currency comes from the first AcCompany row.
        /// </summary>
        [RequiresAnyPermission("Customer-Setup.ADD")]
        public object Post(CreateCustomerSimple request)
        {
            // Maps the posted record onto AcCustomerSimple by matching property names, so the
            // checks and the copy below read from one typed object.
            var docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();
            // The row to insert. It starts empty, and each column is set explicitly below before
            // the save.
            var recHeader = new AcCustomer();

            // Rules are added to this validator only for checks that fail. It must not be run
            // until all the lookups below are done, or later failures would be missed.
            var validator = new CustomerSimple_Update_Validator();
            var validateResult = new ValidationResult();

            // Each block runs a parameterized existence query. ExecuteScalar returns null when no
            // row matches and 1 when one does. This first check is the reverse of the others: a
            // match here means the ID is already taken.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                dbCMD.Parameters.Add(pAcCustomerID);
                var customerExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (customerExists)
                {
                    // The custom rule targets the whole CustomerSimple and always adds its failure
                    // when run, so registering it is what marks the duplicate. The failure's
                    // property name is the current property chain plus "IsExists". It carries
                    // error code RecordExists and the attempted ID.
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Record already exists. AcCustomerID: {0}", r.CustomerRecord.AcCustomerID);
                        var failure = new ValidationFailure(propname, propvalue, r.CustomerRecord.AcCustomerID);
                        failure.ErrorCode = "RecordExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Term check. The term, area, salesman, customer group, user-defined group and the
            // three member lookups all follow one shape: a missing row registers a RecordNotExists
            // failure that names the missing ID.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcTermID = Db.CreateParam("AcTermID", docHeader.AcTermID);
                dbCMD.Parameters.Add(pAcTermID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Term not exists. Term ID: {0}", docHeader.AcTermID);
                        // The attempted value stored on the failure is the customer ID. The
                        // missing term ID appears only in the message, and the lookup checks below
                        // do the same.
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Area lookup, same pattern as the term check.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcArea WHERE AcAreaID = @AcAreaID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcAreaID = Db.CreateParam("AcAreaID", docHeader.AcAreaID);
                dbCMD.Parameters.Add(pAcAreaID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Area not exists. Area ID: {0}", docHeader.AcAreaID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Salesman lookup, same pattern.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCMD.Parameters.Add(pAcSalesmanID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Customer group lookup, same pattern.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCusGroup WHERE AcCusGroupID = @AcCusGroupID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCusGroupID = Db.CreateParam("AcCusGroupID", docHeader.AcCusGroupID);
                dbCMD.Parameters.Add(pAcCusGroupID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Customer Group not exists. Customer Group ID: {0}", docHeader.AcCusGroupID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // User-defined customer group lookup, same pattern.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCusUDGroup WHERE AcCusUDGroupID = @AcCusUDGroupID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCusUDGroupID = Db.CreateParam("AcCusUDGroupID", docHeader.AcCusUDGroupID);
                dbCMD.Parameters.Add(pAcCusUDGroupID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Customer User Define Group not exists. Customer User Define Group ID: {0}", docHeader.AcCusUDGroupID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Member ethnic lookup, same pattern.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberEthnic WHERE AcMemberEthnicID = @AcMemberEthnicID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberEthnicID = Db.CreateParam("AcMemberEthnicID", docHeader.AcMemberEthnicID);
                dbCMD.Parameters.Add(pAcMemberEthnicID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {0}", docHeader.AcMemberEthnicID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Member income lookup, same pattern.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberIncome WHERE AcMemberIncomeID = @AcMemberIncomeID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberIncomeID = Db.CreateParam("AcMemberIncomeID", docHeader.AcMemberIncomeID);
                dbCMD.Parameters.Add(pAcMemberIncomeID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Income not exists. Member Income ID: {0}", docHeader.AcMemberIncomeID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Member occupation lookup, the last check before validation runs.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberOccupation WHERE AcMemberOccupationID = @AcMemberOccupationID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberOccupationID = Db.CreateParam("AcMemberOccupationID", docHeader.AcMemberOccupationID);
                dbCMD.Parameters.Add(pAcMemberOccupationID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Occupation not exists. Member Occupation ID: {0}", docHeader.AcMemberOccupationID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // Runs every rule registered above in one pass. For example, a request with both an
            // unknown area and an unknown salesman gets both failures back in one error instead of
            // only the first. ToException turns the collected failures into an exception, so
            // nothing below runs.
            validateResult = validator.Validate(request.Customer);
            if (!validateResult.IsValid) throw validateResult.ToException();

            // Stored as both creator and editor of the new row. The session user's name is not
            // read here.
            var appUserName = "WEB API";

            List<AcCompany> company = null;
            // Only the currency of the first returned company is used below. The create path needs
            // at least one AcCompany row: with none, company[0] throws before the save.
            company = Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            //DB

            recHeader.AcCustomerID = docHeader.AcCustomerID;
            // Request values are copied onto the full AcCustomer row field by field, after the ID
            // set just above.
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
            // Audit fields: the creator and editor are the fixed name and CreateDate is server
            // time, but EditDate is taken from the request as sent.
            recHeader.CreateBy = appUserName;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = appUserName;
            recHeader.EditDate = docHeader.EditDate;
            // Stamp starts at 0 for a new row. The update path adds one on every save.
            recHeader.Stamp = 0;

            recHeader.AcCustomerNickName = docHeader.AcCustomerNickName;
            recHeader.DateOfBirth = docHeader.DateOfBirth;
            recHeader.IsMember = docHeader.IsMember;
            recHeader.Gender = docHeader.Gender;
            recHeader.MemberNo = docHeader.MemberNo;
            recHeader.MobileNo = docHeader.MobileNo;
            recHeader.IdentityNo = docHeader.IdentityNo;
            recHeader.MemberJoinDate = docHeader.MemberJoinDate;
            recHeader.MemberExpireDate = docHeader.MemberExpireDate; 
            // The marriage date is not taken from the request. Each new customer gets this fixed
            // date.
            recHeader.MemberMarriageDate = new DateTime(1899, 1, 1);
            recHeader.AcMemberEthnicID = docHeader.AcMemberEthnicID;
            recHeader.AcMemberIncomeID = docHeader.AcMemberIncomeID;
            recHeader.AcMemberOccupationID = docHeader.AcMemberOccupationID;
            // The point balance and accumulated points start at zero.
            recHeader.MemberPointBalance = 0.00M;
            recHeader.MemberPointAccumulated = 0.00M;
            recHeader.PriceCode = docHeader.PriceCode;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;

            // Columns the simple record does not carry get fixed values: not GST registered; empty
            // registration numbers and tax IDs; statements and credit term or limit overruns
            // allowed; zero credit limit and balance; no credit sales at POS.
            recHeader.IsGSTRegister = "N";
            recHeader.GSTRegisterNumber = "";
            recHeader.BusinessRegisterNumber = "";
            // Currency comes from the company row read above, not from the request.
            recHeader.AcCurrencyID = company[0].AcCurrencyID;
            recHeader.IsAllowPrintStatement = "Y";
            recHeader.IsAllowExceedCreditTerm = "Y";
            recHeader.IsAllowExceedCreditLimit = "Y";
            recHeader.LocalCreditLimit = 0.00M;
            recHeader.LocalBalanceAmount = 0.00M;
            recHeader.AcTaxID = "";
            recHeader.IsAllowCreditSalesForPOS = "N";
            recHeader.MemberNotes = docHeader.MemberNotes;
            recHeader.AcINCardPackageID = "";
            // The parent customer is set to the customer's own ID.
            recHeader.AcCustomerIDParentID = docHeader.AcCustomerID;
            recHeader.TaxSLTRegistrationNo = "";
            recHeader.TaxSVTRegistrationNo = "";
            recHeader.AcTaxIDSST = "";
            recHeader.SSTExemptionCertNumber = "";

            // OrmLite's Save inserts when the primary key is not found and updates otherwise.
            // references: false keeps it from saving any reference properties. The duplicate check
            // above is what makes this call an insert.
            Db.Save(recHeader, references: false);

            var response = new CustomerSimple();
            // Re-reads the saved row through the AcCustomerSimple mapping, so the response shows
            // what the database holds, including the defaults filled in above.
            response.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);
            return new CreateCustomerSimpleResponse()
            {
                Customer = response,
            };
        }

        /// <summary>
        /// Updates an existing customer. The posted ID must exist, and every referenced lookup ID
        /// must exist, with failures reported together as in create. The stored row is loaded and
        /// only the fields the simple record carries are overwritten, so creation data, point
        /// balances, currency and tax settings keep their stored values.
        /// </summary>
        [RequiresAnyPermission("Customer-Setup.UPDATE")]
        public object Post(UpdateCustomerSimple request)
        {
            var docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();
            var recHeader = new AcCustomer();

            var validator = new CustomerSimple_Update_Validator();
            var validateResult = new ValidationResult();

            // The reverse of the create check: here a missing customer is the failure, with error
            // code RecordNotExists.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCustomerID = Db.CreateParam("AcCustomerID", docHeader.AcCustomerID);
                dbCMD.Parameters.Add(pAcCustomerID);
                var customerNotExists = dbCMD.ExecuteScalar() == null ? true : false;

                if (customerNotExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Record not exists. AcCustomerID: {0}", r.CustomerRecord.AcCustomerID);
                        var failure = new ValidationFailure(propname, propvalue, r.CustomerRecord.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            // The lookup checks match the create path one for one. Each adds a RecordNotExists
            // failure that names the missing ID.
            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcTermID = Db.CreateParam("AcTermID", docHeader.AcTermID);
                dbCMD.Parameters.Add(pAcTermID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Term not exists. Term ID: {0}", docHeader.AcTermID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcArea WHERE AcAreaID = @AcAreaID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcAreaID = Db.CreateParam("AcAreaID", docHeader.AcAreaID);
                dbCMD.Parameters.Add(pAcAreaID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Area not exists. Area ID: {0}", docHeader.AcAreaID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID);
                dbCMD.Parameters.Add(pAcSalesmanID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCusGroup WHERE AcCusGroupID = @AcCusGroupID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCusGroupID = Db.CreateParam("AcCusGroupID", docHeader.AcCusGroupID);
                dbCMD.Parameters.Add(pAcCusGroupID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Customer Group not exists. Customer Group ID: {0}", docHeader.AcCusGroupID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcCusUDGroup WHERE AcCusUDGroupID = @AcCusUDGroupID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcCusUDGroupID = Db.CreateParam("AcCusUDGroupID", docHeader.AcCusUDGroupID);
                dbCMD.Parameters.Add(pAcCusUDGroupID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Customer User Define Group not exists. Customer User Define Group ID: {0}", docHeader.AcCusUDGroupID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberEthnic WHERE AcMemberEthnicID = @AcMemberEthnicID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberEthnicID = Db.CreateParam("AcMemberEthnicID", docHeader.AcMemberEthnicID);
                dbCMD.Parameters.Add(pAcMemberEthnicID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {0}", docHeader.AcMemberEthnicID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberIncome WHERE AcMemberIncomeID = @AcMemberIncomeID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberIncomeID = Db.CreateParam("AcMemberIncomeID", docHeader.AcMemberIncomeID);
                dbCMD.Parameters.Add(pAcMemberIncomeID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Income not exists. Member Income ID: {0}", docHeader.AcMemberIncomeID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }

            using (IDbCommand dbCMD = Db.CreateCommand())
            {
                dbCMD.CommandText = "SELECT 1 As Record FROM AcMemberOccupation WHERE AcMemberOccupationID = @AcMemberOccupationID";
                dbCMD.CommandType = System.Data.CommandType.Text;
                IDbDataParameter pAcMemberOccupationID = Db.CreateParam("AcMemberOccupationID", docHeader.AcMemberOccupationID);
                dbCMD.Parameters.Add(pAcMemberOccupationID);
                var recordExists = dbCMD.ExecuteScalar() != null ? true : false;

                if (!recordExists)
                {
                    validator.RuleFor(r => r).Custom((r, context) => {
                        var propname = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var propvalue = string.Format("Member Occupation not exists. Member Occupation ID: {0}", docHeader.AcMemberOccupationID);
                        var failure = new ValidationFailure(propname, propvalue, docHeader.AcCustomerID);
                        failure.ErrorCode = "RecordNotExists";
                        context.AddFailure(failure);
                    });
                }
            }


            // Validation runs before the row is loaded. The customer check above found the row,
            // and Db.Single below relies on that to return a record.
            validateResult = validator.Validate(request.Customer);
            if (!validateResult.IsValid) throw validateResult.ToException();

            var appUserName = "WEB API";

            Db.SqlList<AcCompany>("SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            // Loads the stored row so that columns not overwritten below keep their current
            // values.
            recHeader = Db.Single<AcCustomer>(x => x.AcCustomerID == docHeader.AcCustomerID);

            //DB
            recHeader.AcCustomerID = docHeader.AcCustomerID;
            // Same field-by-field copy as in create, limited to the fields the simple record
            // carries.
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
            // EditBy is the fixed name and EditDate comes from the request. CreateBy and
            // CreateDate are left as stored.
            recHeader.EditBy = appUserName;
            recHeader.EditDate = docHeader.EditDate;
            // Stamp counts saves: a row created with 0 reads 1 after its first update and 2 after
            // its second.
            recHeader.Stamp += 1;

            // MemberMarriageDate, the point balances and the other defaults set on create are not
            // touched here.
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

            // The loaded row has an existing key, so Save writes the merged values back as an
            // update of the whole row.
            Db.Save(recHeader, references: false);

            var response = new CustomerSimple();
            // Re-reads through the simple mapping so the caller sees the stored result after the
            // update.
            response.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);
            // The nested initializer sets Message on the ResponseStatus object the response
            // already holds. It does not create a new one.
            return new UpdateCustomerSimpleResponse()
            {
                Customer = response,
                ResponseStatus = { Message = "Success" }
            };
        }
    }
}
