/*
 * Serves read, create and update requests for customer master records through ServiceStack, using
 * the OrmLite connection Db. Get applies one filter, chosen by priority: edit date, then customer
 * ID, then mobile number; with none of these it returns one name-ordered page. Both Post handlers
 * convert the incoming record and run one existence query per related table. Each failed check
 * adds a custom failure rule to a fresh validator, and one Validate call then throws before
 * anything is written. After that, an AcCustomer row is filled, saved and read back as
 * AcCustomerSimple for the response. Create requires the customer ID to be absent from AcCustomer,
 * and update requires it to be present.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.OrmLite;
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// To manipulate Customers Simple
    /// </summary>
    public class CustomersSimpleService : Service
    {
        /// <summary>
        /// Page size for the unfiltered listing in Get; no other branch pages its results. For
        /// example, Page 3 skips 2 * 20 = 40 rows and returns rows 41 to 60.
        /// </summary>
        private const int PageCount = 20;

        /// <summary>
        /// Retrieve customer master files.
        /// </summary>
        public CustomersSimpleResponse Get(CustomersSimple request)
        {
            // Every branch below assigns this, so it is never null by the time Count is read.
            List<AcCustomerSimple> customers = null;

            // Only the first non-null filter in this chain is used, so a request with both
            // EditDate and MobileNo filters by edit date alone. Select with no arguments returns
            // the table as a List, so the Where, OrderBy, Skip and Take calls below run as LINQ
            // over that list in memory.
            if (request.EditDate != null)
            {
                // Returns customers whose EditDate is on or after the requested one, sorted by
                // name. The whole match set comes back in one response, with no paging.
                customers = Db.Select<AcCustomerSimple>()
                    .Where(o => o.EditDate >= request.EditDate)
                    .OrderBy(p => p.AcCustomerName)
                    .ToList();
            }
            else if (request.AcCustomerID != null)
            {
                // Matches on the customer key, so the ordering only matters if several rows share
                // the ID.
                customers = Db.Select<AcCustomerSimple>()
                    .Where(o => o.AcCustomerID == request.AcCustomerID)
                    .OrderBy(p => p.AcCustomerID)
                    .ToList();
            }
            else if (request.MobileNo != null)
            {
                // Several customers can share a mobile number, so this returns a list rather than
                // one record. Sorting by the same value it filters on leaves their order to the
                // sort's handling of equal keys.
                customers = Db.Select<AcCustomerSimple>()
                    .Where(o => o.MobileNo == request.MobileNo)
                    .OrderBy(p => p.MobileNo)
                    .ToList();
            }
            else
            {
                // A missing Page counts as 1 and skips nothing; Page 2 skips 20 and takes the next
                // 20. Page 0 or below gives a negative count, which LINQ Skip treats as zero, so
                // it returns the first page again.
                customers = Db.Select<AcCustomerSimple>()
                    .OrderBy(p => p.AcCustomerName)
                    .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                    .Take(PageCount)
                    .ToList();
            }

            // When nothing matches, Customers is left unset rather than set to an empty list.
            // Clients see whatever the response type defaults that property to.
            if (customers.Count == 0)
            {
                return new CustomersSimpleResponse();
            }
            else
            {
                return new CustomersSimpleResponse { Customers = customers };
            }
        }

        /// <summary>
        /// Create 1 new customer master file.
        /// </summary>
        public object Post(CreateCustomerSimple request)
        {
            // ServiceStack's ConvertTo copies matching properties into an AcCustomerSimple. Both
            // the existence checks and the new row read from this copy. A request without Customer
            // or CustomerRecord fails here, before any validation runs.
            var docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();

            // Starts empty. Each column is set explicitly after validation, from docHeader or from
            // fixed defaults.
            var recHeader = new AcCustomer();

            // This instance is created per request. Each failed check below appends a Custom rule
            // to it, so every failure found is reported together by the single Validate call that
            // follows the checks.
            var validator = new CustomerSimple_Update_Validator();
            // Only a placeholder; it is replaced by the result of Validate.
            var validationResults = new ServiceStack.FluentValidation.Results.ValidationResult();

            // check does the record exists?
            {
                // This check inverts the foreign-key checks: it flags a failure when the customer
                // ID is already found, because create must not overwrite an existing row.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmd.CommandType = System.Data.CommandType.Text;

                // The parameter name comes from nameof, so it must stay equal to the @AcCustomerID
                // placeholder in the SQL text. Renaming the property would break the match.
                var parAcCustomerID = Db.CreateParam(nameof(docHeader.AcCustomerID), docHeader.AcCustomerID);

                cmd.Parameters.Add(parAcCustomerID);

                // ExecuteScalar yields null when the query returns no row and 1 when it finds one,
                // so non-null here means the ID is taken.
                if (cmd.ExecuteScalar() != null)
                {
                    // The rule targets the whole CustomerSimple, and its body adds a failure every
                    // time it runs. Registering the rule only inside this branch is what makes it
                    // conditional on the query result.
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        // Every failure in this file is built under the same IsExists property
                        // name. The error code is what tells duplicate-key failures apart from
                        // missing-reference failures.
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Record already exists. AcCustomerID: {0}", r.CustomerRecord.AcCustomerID);
                        // Carries the customer ID as the attempted value, with RecordExists as the
                        // code. Unlike the checks below, the message reads the ID from the
                        // validated object r rather than the captured docHeader.
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, r.CustomerRecord.AcCustomerID, "RecordExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Each foreign-key check below repeats one pattern: query the lookup table by the
                // ID in docHeader, and add a RecordNotExists rule when no row comes back.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcTermID = Db.CreateParam(nameof(docHeader.AcTermID), docHeader.AcTermID);

                cmd.Parameters.Add(parAcTermID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The message names the missing term ID, while the failure's attempted
                        // value is the customer ID. Clients reading attempted values see which
                        // customer failed, not which reference.
                        var message = string.Format("Term not exists. Term ID: {0}", docHeader.AcTermID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against AcArea.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcArea WHERE AcAreaID = @AcAreaID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcAreaID = Db.CreateParam(nameof(docHeader.AcAreaID), docHeader.AcAreaID);

                cmd.Parameters.Add(parAcAreaID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Area not exists. Area ID: {0}", docHeader.AcAreaID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against AcSalesman.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcSalesmanID = Db.CreateParam(nameof(docHeader.AcSalesmanID), docHeader.AcSalesmanID);

                cmd.Parameters.Add(parAcSalesmanID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against the customer group table.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCusGroup WHERE AcCusGroupID = @AcCusGroupID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcCusGroupID = Db.CreateParam(nameof(docHeader.AcCusGroupID), docHeader.AcCusGroupID);

                cmd.Parameters.Add(parAcCusGroupID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Customer Group not exists. Customer Group ID: {0}", docHeader.AcCusGroupID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against the user-defined group table.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCusUDGroup WHERE AcCusUDGroupID = @AcCusUDGroupID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcCusUDGroupID = Db.CreateParam(nameof(docHeader.AcCusUDGroupID), docHeader.AcCusUDGroupID);

                cmd.Parameters.Add(parAcCusUDGroupID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Customer User Define Group not exists. Customer User Define Group ID: {0}", docHeader.AcCusUDGroupID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against AcMemberEthnic.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberEthnic WHERE AcMemberEthnicID = @AcMemberEthnicID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberEthnicID = Db.CreateParam(nameof(docHeader.AcMemberEthnicID), docHeader.AcMemberEthnicID);

                cmd.Parameters.Add(parAcMemberEthnicID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {0}", docHeader.AcMemberEthnicID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against AcMemberIncome.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberIncome WHERE AcMemberIncomeID = @AcMemberIncomeID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberIncomeID = Db.CreateParam(nameof(docHeader.AcMemberIncomeID), docHeader.AcMemberIncomeID);

                cmd.Parameters.Add(parAcMemberIncomeID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Income not exists. Member Income ID: {0}", docHeader.AcMemberIncomeID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Same pattern as above, against AcMemberOccupation.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberOccupation WHERE AcMemberOccupationID = @AcMemberOccupationID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberOccupationID = Db.CreateParam(nameof(docHeader.AcMemberOccupationID), docHeader.AcMemberOccupationID);

                cmd.Parameters.Add(parAcMemberOccupationID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Occupation not exists. Member Occupation ID: {0}", docHeader.AcMemberOccupationID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // Runs the rules the validator defines itself together with the custom rules added
            // above. Because the throw comes before any write, a single failed check stops the
            // insert.
            validationResults = validator.Validate(request.Customer);
            if (!validationResults.IsValid)
                throw validationResults.ToException();

            // Script: Auto_Generate_Before

            string AddUserID = "WEB API";

            // Get from Company Setup
            List<AcCompany> recordCompanies = null;
            // TOP 1 is SQL Server syntax, and without ORDER BY the database picks which company
            // row comes back. AcCompany must hold at least one row, or indexing the first element
            // when the currency is set throws.
            recordCompanies = Db.SqlList<AcCompany>(@"SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            // From here, client values are copied column by column. Fields that AcCustomerSimple
            // does not carry get fixed defaults instead.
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
            // Both audit user fields take the fixed AddUserID string. The create time is the
            // server's local clock.
            recHeader.CreateBy = AddUserID;
            recHeader.CreateDate = System.DateTime.Now;
            recHeader.EditBy = AddUserID;
            // EditDate is copied from the client rather than set to now. The EditDate filter in
            // Get therefore compares against whatever date the caller sent.
            recHeader.EditDate = docHeader.EditDate;
            // Stamp starts at 0 for a new row; the update handler raises it by one on each save,
            // so a row updated twice has Stamp 2.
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
            // Set to the fixed date 1 January 1899 instead of being read from docHeader.
            recHeader.MemberMarriageDate = new System.DateTime(1899, 1, 1);
            recHeader.AcMemberEthnicID = docHeader.AcMemberEthnicID;
            recHeader.AcMemberIncomeID = docHeader.AcMemberIncomeID;
            recHeader.AcMemberOccupationID = docHeader.AcMemberOccupationID;
            // New customers start with zero point balance and zero accumulated points; the update
            // handler leaves both columns as stored.
            recHeader.MemberPointBalance = 0;
            recHeader.MemberPointAccumulated = 0;
            recHeader.PriceCode = docHeader.PriceCode;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;
            // Flag columns hold "Y" or "N" strings. Create fixes their values here, and update
            // does not change them.
            recHeader.IsGSTRegister = "N";
            recHeader.GSTRegisterNumber = "";
            recHeader.BusinessRegisterNumber = "";
            // The currency comes from the company row read above, not from the request.
            recHeader.AcCurrencyID = recordCompanies[0].AcCurrencyID;
            recHeader.IsAllowPrintStatement = "Y";
            recHeader.IsAllowExceedCreditTerm = "Y";
            recHeader.IsAllowExceedCreditLimit = "Y";
            recHeader.LocalCreditLimit = 0;
            recHeader.LocalBalanceAmount = 0;
            recHeader.AcTaxID = "";
            recHeader.IsAllowCreditSalesForPOS = "N";
            recHeader.MemberNotes = docHeader.MemberNotes;
            recHeader.AcINCardPackageID = "";
            // The parent customer ID is set to the customer's own ID.
            recHeader.AcCustomerIDParentID = docHeader.AcCustomerID;
            recHeader.TaxSLTRegistrationNo = "";
            recHeader.TaxSVTRegistrationNo = "";
            recHeader.AcTaxIDSST = "";
            recHeader.SSTExemptionCertNumber = "";

            // Script: Auto_Generate_AllFields

            // Auto create the Customer Simple
            Db.Save<AcCustomer>(recHeader, references: false);

            // Reads the saved row back, so the response shows what the database holds, including
            // any values it filled in. OrmLite's Single returns null when no row matches, which
            // would leave CustomerRecord null.
            CustomerSimple rsp = new CustomerSimple();
            rsp.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);

            // Returns the re-read record, not the request's copy.
            return new CreateCustomerSimpleResponse { Customer = rsp };
        }

        /// <summary>
        /// Update 1 customer master file.
        /// </summary>
        public object Post(UpdateCustomerSimple request)
        {
            // Same conversion as in create; docHeader drives the checks below and supplies the new
            // column values.
            var docHeader = request.Customer.CustomerRecord.ConvertTo<AcCustomerSimple>();

            var recHeader = new AcCustomer();

            // A fresh validator per request, so rules added here never carry over to another call.
            var validator = new CustomerSimple_Update_Validator();
            var validationResults = new ServiceStack.FluentValidation.Results.ValidationResult();

            // check does the record exists?
            {
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcCustomerID = Db.CreateParam(nameof(docHeader.AcCustomerID), docHeader.AcCustomerID);

                cmd.Parameters.Add(parAcCustomerID);

                // The reverse of the create check: a null scalar means the customer ID was not
                // found, and an update needs an existing row.
                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        // The message and attempted value are read from the validated object r, as
                        // in create, with code RecordNotExists.
                        var message = string.Format("Record not exists. AcCustomerID: {0}", r.CustomerRecord.AcCustomerID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, r.CustomerRecord.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // The foreign-key checks below match the ones in create: each lookup that returns
                // no row adds a RecordNotExists failure.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcTerm WHERE AcTermID = @AcTermID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcTermID = Db.CreateParam(nameof(docHeader.AcTermID), docHeader.AcTermID);

                cmd.Parameters.Add(parAcTermID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Term not exists. Term ID: {0}", docHeader.AcTermID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the area reference against AcArea.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcArea WHERE AcAreaID = @AcAreaID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcAreaID = Db.CreateParam(nameof(docHeader.AcAreaID), docHeader.AcAreaID);

                cmd.Parameters.Add(parAcAreaID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Area not exists. Area ID: {0}", docHeader.AcAreaID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the salesman reference against AcSalesman.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcSalesmanID = Db.CreateParam(nameof(docHeader.AcSalesmanID), docHeader.AcSalesmanID);

                cmd.Parameters.Add(parAcSalesmanID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the customer group reference.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCusGroup WHERE AcCusGroupID = @AcCusGroupID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcCusGroupID = Db.CreateParam(nameof(docHeader.AcCusGroupID), docHeader.AcCusGroupID);

                cmd.Parameters.Add(parAcCusGroupID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Customer Group not exists. Customer Group ID: {0}", docHeader.AcCusGroupID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the user-defined group reference.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcCusUDGroup WHERE AcCusUDGroupID = @AcCusUDGroupID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcCusUDGroupID = Db.CreateParam(nameof(docHeader.AcCusUDGroupID), docHeader.AcCusUDGroupID);

                cmd.Parameters.Add(parAcCusUDGroupID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Customer User Define Group not exists. Customer User Define Group ID: {0}", docHeader.AcCusUDGroupID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the ethnic reference against AcMemberEthnic.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberEthnic WHERE AcMemberEthnicID = @AcMemberEthnicID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberEthnicID = Db.CreateParam(nameof(docHeader.AcMemberEthnicID), docHeader.AcMemberEthnicID);

                cmd.Parameters.Add(parAcMemberEthnicID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {0}", docHeader.AcMemberEthnicID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the income reference against AcMemberIncome.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberIncome WHERE AcMemberIncomeID = @AcMemberIncomeID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberIncomeID = Db.CreateParam(nameof(docHeader.AcMemberIncomeID), docHeader.AcMemberIncomeID);

                cmd.Parameters.Add(parAcMemberIncomeID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Income not exists. Member Income ID: {0}", docHeader.AcMemberIncomeID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // check does the foreign key exists?
            {
                // Checks the occupation reference against AcMemberOccupation.
                var cmd = Db.CreateCommand();
                cmd.CommandText = "SELECT 1 As Record FROM AcMemberOccupation WHERE AcMemberOccupationID = @AcMemberOccupationID";
                cmd.CommandType = System.Data.CommandType.Text;

                var parAcMemberOccupationID = Db.CreateParam(nameof(docHeader.AcMemberOccupationID), docHeader.AcMemberOccupationID);

                cmd.Parameters.Add(parAcMemberOccupationID);

                if (cmd.ExecuteScalar() == null)
                {
                    validator.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var message = string.Format("Member Occupation not exists. Member Occupation ID: {0}", docHeader.AcMemberOccupationID);
                        var failure = new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message, docHeader.AcCustomerID, "RecordNotExists");
                        context.AddFailure(failure);
                    }
                    );
                }
            };

            // Any failure from the checks above throws here, so the stored row is loaded and
            // changed only when every reference resolves.
            validationResults = validator.Validate(request.Customer);
            if (!validationResults.IsValid)
                throw validationResults.ToException();

            // Script: Auto_Generate_Before ------------------------------------------
            string AddUserID = "WEB API";

            // Get from Company Setup
            List<AcCompany> recordCompanies = null;
            recordCompanies = Db.SqlList<AcCompany>(@"SELECT TOP 1 AcCompanyID, AcCompanyName, AcCurrencyID FROM AcCompany");

            // Replaces the empty AcCustomer with the stored row. CreateBy, CreateDate, currency,
            // points, flags and MemberNotes therefore keep their saved values. This relies on the
            // row still being there after the existence check; a null result would fail on the
            // next assignment.
            recHeader = Db.Single<AcCustomer>(x => x.AcCustomerID == docHeader.AcCustomerID);

            // Overwrites only the columns carried by AcCustomerSimple. Everything else stays as
            // loaded.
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
            // Only the editor field is stamped; the original creator is kept.
            recHeader.EditBy = AddUserID;
            // As in create, the edit date is whatever the client sent, not the server time.
            recHeader.EditDate = docHeader.EditDate;
            // Raises the stored counter by one, for example from 0 after create to 1 after the
            // first update.
            recHeader.Stamp = recHeader.Stamp + 1;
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

            // Script: Auto_Generate_AllFields

            // Modify the Customer Simple
            Db.Save<AcCustomer>(recHeader, references: false);

            // Reads the saved row back so the response reflects the database after the save.
            CustomerSimple rsp = new CustomerSimple();
            rsp.CustomerRecord = Db.Single<AcCustomerSimple>(x => x.AcCustomerID == recHeader.AcCustomerID);

            // The nested initializer sets Message on the ResponseStatus object the response
            // already holds. The response type must create that object itself, or this assignment
            // throws a null reference exception.
            return new UpdateCustomerSimpleResponse { Customer = rsp, ResponseStatus = { Message = "Success" } };
        }
    }
}
