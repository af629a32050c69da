/*
 * Serves customer card records over ServiceStack, with lookup in Get and creation or update in
 * Post. Get picks one filter: last-updated time, card number, mobile number, or none. It pages
 * only the last-updated and unfiltered results, 20 rows at a time. Post checks that the referenced
 * corporate, salesman and ethnic IDs exist and turns any missing one into a validation failure. It
 * then copies the fields onto an AcINCardCustomer with date and balance defaults, saves it, and
 * runs a stored procedure for the card number. Last, it returns the stored row re-read through the
 * simple view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Dapper;
using ServiceStack.Data;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects calls to any operation here from a caller without an authenticated
    /// session.
    /// </summary>
    [Authenticate]
    public class INCardCustomersSimpleService : Service
    {
        /// <summary>
        /// Page size for the paged paths: page N skips (N-1)*20 rows and takes 20, so page 3
        /// returns rows 41 to 60, and a missing page counts as 1 and skips none.
        /// </summary>
        const int PageCount = 20;

        /// <summary>
        /// The IoC container sets this public property; each lookup helper opens its own connection
        /// from it and disposes it before returning.
        /// </summary>
        public IDbConnectionFactory DbFactory { get; set; }

        /// <summary>
        /// Returns every row whose card number equals the argument exactly, unpaged, or an empty
        /// list when none match.
        /// </summary>
        public List<AcINCardCustomerSimple> GetCustomersById(string requestCardNumber)
        {
            using (IDbConnection Db = DbFactory.Open())
            {
                var q = Db.From<AcINCardCustomerSimple>()
                    .Where(o => o.CardNumber == requestCardNumber)
                        .OrderBy(p => p.CardNumber);

                List<AcINCardCustomerSimple> results = Db.Select(q);
                return results;
            }
        }

        /// <summary>
        /// Same as the card-number lookup but matching MobileNo, so several cards sharing one
        /// number all come back.
        /// </summary>
        public List<AcINCardCustomerSimple> GetCustomersByMobileNo(string requestMobileNo)
        {
            using (IDbConnection Db = DbFactory.Open())
            {
                var q = Db.From<AcINCardCustomerSimple>()
                    .Where(o => o.MobileNo == requestMobileNo)
                        .OrderBy(p => p.MobileNo);

                List<AcINCardCustomerSimple> results = Db.Select(q);
                return results;
            }
        }

        /// <summary>
        /// Loads every row updated at or after the given time, ordered by card number so that the
        /// in-memory paging in Get slices the same order each call.
        /// </summary>
        public List<AcINCardCustomerSimple> GetCustomersByLastUpdated(DateTime requestLastUpdated)
        {
            using (IDbConnection Db = DbFactory.Open())
            {
                var q = Db.From<AcINCardCustomerSimple>()
                    .Where(o => o.LastUpdated >= requestLastUpdated)
                        .OrderBy(p => p.CardNumber);

                List<AcINCardCustomerSimple> results = Db.Select(q);
                return results;
            }
        }

        /// <summary>
        /// The caller's session must hold this permission.
        /// </summary>
        [RequiredPermission("Customer-Setup.GET")]
        public INCardCustomersSimpleResponse Get(INCardCustomersSimple request)
        {
            List<AcINCardCustomerSimple> results = null;

            // Filters are not combined: LastUpdated wins over CardNumber, which wins over
            // MobileNo, so a request carrying both a card number and a mobile number searches by
            // card number only.
            if (request.LastUpdated != null)
            {
                // The full matching set is fetched first, then Skip and Take cut the requested
                // page in memory.
                results = GetCustomersByLastUpdated(request.LastUpdated.Value).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
            }
            else
            {
                if (request.CardNumber != null)
                {
                    results = GetCustomersById(request.CardNumber);
                }
                else
                {
                    if (request.MobileNo != null)
                    {
                        results = GetCustomersByMobileNo(request.MobileNo);
                    }
                    else
                    {
                        // With no filter, the whole table is read through the service's own Db
                        // connection, then sorted and paged in memory.
                        results = Db.Select<AcINCardCustomerSimple>().OrderBy(p => p.CardNumber).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList();
                    }
                }
            }

            // When nothing matches, the response goes back with Customers never assigned.
            if (results.Count == 0)
                return new INCardCustomersSimpleResponse();

            var response = new INCardCustomersSimpleResponse { Customers = results };

            return response;
        }

        [RequiresAnyPermission("Customer-Setup.ADD")]
        public object Post(CreateINCardCustomerSimple request)
        {
            // ConvertTo copies same-named properties into the simple type; docHeader feeds both
            // the existence checks and the record built below.
            var docHeader = request.Customer.INCardCustomerRecord.ConvertTo<AcINCardCustomerSimple>();
            var recHeader = new AcINCardCustomer();

            // A fresh validator per request; the custom rules below are added only when a lookup
            // finds no row, and each one fails whenever it runs.
            var v = new INCardCustomerSimple_Update_Validator();
            var validationResult = new ValidationResult();

            // A null or empty CorporateID ends up as an empty string, which skips the corporate
            // check entirely.
            string vCorporateID = string.Empty;
            if (!string.IsNullOrEmpty(docHeader.CorporateID))
            {
                vCorporateID = docHeader.CorporateID;
            }
            else
            {
                vCorporateID = "";
            }

            if (vCorporateID != string.Empty)
            {
                var checkIDB = Db.CreateCommand();
                checkIDB.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @CorporateID";
                checkIDB.CommandType = CommandType.Text;

                var paramCorporateID = Db.CreateParam("CorporateID", docHeader.CorporateID, typeof(String));
                checkIDB.Parameters.Add(paramCorporateID);

                // ExecuteScalar gives null when the query returns no row, and only that case adds
                // a failure.
                var resultCheckID = checkIDB.ExecuteScalar();
                if (resultCheckID == null)
                {
                    // The failure reports the missing corporate ID in its message, the card number
                    // as attempted value, and the code RecordNotExists.
                    v.RuleFor(r => r)
                        .Custom((r, context) =>
                        {
                            var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            var errorMessage = string
                                .Format("Corporate ID not exists. Corporate ID: {0}", docHeader.CorporateID);
                            var failure = new ValidationFailure(propertyName, errorMessage, docHeader.CardNumber, "RecordNotExists");
                            context.AddFailure(failure);
                        });
                }
            }


            // Unlike the corporate ID, the salesman ID is checked even when it is empty, so it
            // must name an existing AcSalesman row.
            var checkSalesmanB = Db.CreateCommand();
            checkSalesmanB.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
            checkSalesmanB.CommandType = CommandType.Text;

            var paramSalesmanID = Db.CreateParam("AcSalesmanID", docHeader.AcSalesmanID, typeof(String));
            checkSalesmanB.Parameters.Add(paramSalesmanID);

            var resultCheckSalesman = checkSalesmanB.ExecuteScalar();
            if (resultCheckSalesman == null)
            {
                v.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string
                            .Format("Salesman not exists. Salesman ID: {0}", docHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.CardNumber, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }


            // The Race value is checked as a key of AcMemberEthnic, with the same failure shape as
            // the other lookups.
            var checkRaceB = Db.CreateCommand();
            checkRaceB.CommandText = @"SELECT 1 As Record FROM AcMemberEthnic WHERE AcMemberEthnicID = @AcMemberEthnicID";
            checkRaceB.CommandType = CommandType.Text;

            var paramAcMemberEthnicID = Db.CreateParam("AcMemberEthnicID", docHeader.Race, typeof(String));
            checkRaceB.Parameters.Add(paramAcMemberEthnicID);

            var resultCheckRace = checkRaceB.ExecuteScalar();
            if (resultCheckRace == null)
            {
                v.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        var errorMessage = string
                            .Format("Member Ethnic (Race) not exists. Member Ethnic (Race) ID: {0}", docHeader.Race);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.CardNumber, "RecordNotExists");
                        context.AddFailure(failure);
                    });
            }
            

            // All added failures, plus any rules the validator defines itself, are gathered in one
            // pass, so the caller sees every missing reference at once and nothing has been
            // written yet.
            validationResult = v.Validate(request.Customer);
            if (!validationResult.IsValid)
            {
                throw validationResult.ToException();
            }


            recHeader.CardNumber = docHeader.CardNumber;
            recHeader.Name = docHeader.Name;
            recHeader.IDNo = docHeader.IDNo;
            recHeader.Gender = docHeader.Gender;
            recHeader.Race = docHeader.Race;
            recHeader.HomeNo = docHeader.HomeNo;
            recHeader.MobileNo = docHeader.MobileNo;
            recHeader.Email = docHeader.Email;
            recHeader.City = docHeader.City;

            // DateTime.MinValue formats as 0001-01-01 and is stored as 1900-01-01, so an unset
            // JoinDate gives CardRegister 1900-01-01.
            if (docHeader?.JoinDate != null)
            {
                if (docHeader.JoinDate.ToString("yyyy-MM-dd") == "0001-01-01")
                {
                    recHeader.CardRegister = new DateTime(1900, 1, 1);
                }
                else
                {
                    recHeader.CardRegister = docHeader.JoinDate;
                }
            }
            else
            {
                recHeader.CardRegister = new DateTime(1900, 1, 1);
            }


            // Expiry follows the same rule: 0001-01-01 or null becomes 1900-01-01.
            if (docHeader?.Expiry != null)
            {
                if (docHeader.Expiry.ToString("yyyy-MM-dd") == "0001-01-01")
                {
                    recHeader.CardExpiry = new DateTime(1900, 1, 1);
                }
                else
                {
                    recHeader.CardExpiry = docHeader.Expiry;
                }
            }
            else
            {
                recHeader.CardExpiry = new DateTime(1900, 1, 1);
            }


            // LastUpdated maps 0001-01-01 to 1900-01-01 too, but a null falls back to the current
            // time.
            if (docHeader?.LastUpdated != null)
            {
                if (docHeader.LastUpdated.ToString("yyyy-MM-dd") == "0001-01-01")
                {
                    recHeader.MemberLastUpdated = new DateTime(1900, 1, 1);
                }
                else
                {
                    recHeader.MemberLastUpdated = docHeader.LastUpdated;
                }
            }
            else
            {
                recHeader.MemberLastUpdated = DateTime.Now;
            }


            // Every saved record gets group "1", is flagged for sync with "Y", and has its sync
            // date stamped now.
            recHeader.AcCusGroupID = "1";
            recHeader.IsRequestSync = "Y";
            recHeader.LastSyncDate = DateTime.Now;


            recHeader.MemberLevel = docHeader.MemberLevel;
            recHeader.PriceLevel = docHeader.PriceLevel;
            recHeader.DiscountLevel = docHeader.DiscountLevel;
            recHeader.Address1 = docHeader.Address1;
            recHeader.Address2 = docHeader.Address2;
            recHeader.PostCode = docHeader.PostCode;
            recHeader.State = docHeader.State;
            // A null Balance or CreditBalance is stored as 0.
            if (docHeader?.Balance != null)
            {
                recHeader.Balance = docHeader.Balance;
            }
            else
            {
                recHeader.Balance = 0;
            }
            if (docHeader?.CreditBalance != null)
            {
                recHeader.CreditBalance = docHeader.CreditBalance;
            }
            else
            {
                recHeader.CreditBalance = 0;
            }
            recHeader.PackageName = docHeader.PackageName;
            recHeader.OwnerID = docHeader.OwnerID;
            recHeader.CardPackageID = docHeader.CardPackageID;
            recHeader.RegisterOutlet = docHeader.RegisterOutlet;
            recHeader.Remarks = docHeader.Remarks;
            recHeader.Remarks2 = docHeader.Remarks2;

            // DOB has no null branch; only the 0001-01-01 value is replaced with 1900-01-01.
            if (docHeader.DOB.ToString("yyyy-MM-dd") == "0001-01-01")
            {
                recHeader.DOB = new DateTime(1900, 1, 1);
            }
            else
            {
                recHeader.DOB = docHeader.DOB;
            }
            
            recHeader.CardStatusDesc = docHeader.CardStatusDesc;
            recHeader.RefererCard = docHeader.RefererCard;
            recHeader.CorporateID = docHeader.CorporateID;
            recHeader.AcSalesmanID = docHeader.AcSalesmanID;

            
            // OrmLite Save inserts the record when its primary key is new and updates the existing
            // row otherwise.
            Db.Save(recHeader);
            
            // The row is already saved when this procedure runs, so an exception here is reported
            // after the write has happened.
            try
            {
                var dbEnd = Db.CreateCommand();
                // The card number is the procedure's only input.
                dbEnd.CommandText = @"EXEC pfAcINCardCustomerUpdateSyncByCardNumber @CardNumber";
                dbEnd.CommandType = CommandType.Text;

                dbEnd.Parameters.Add(Db.CreateParam("CardNumber", docHeader.CardNumber));

                dbEnd.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // The database error is turned into one more failing rule. Revalidating then
                // throws a validation exception whose message carries the card number and the
                // original error text.
                v.RuleFor(r => r)
                    .Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("Update_AcCustomer");
                        var errorMessage = string.Format("Failed to update to AcCustomer for Customer ID: [{0}]{1}{1}{2}", docHeader.CardNumber, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propertyName, errorMessage, docHeader.CardNumber, "Update_AcCustomer");
                        context.AddFailure(failure);
                    });

                validationResult = v.Validate(request.Customer);
                if (!validationResult.IsValid)
                {
                    throw validationResult.ToException();
                }
            }


            var customer = new INCardCustomerSimple();


            // The result is read back through the simple view by card number rather than echoed
            // from the request, so the caller sees the values as stored and as changed by the
            // procedure.
            customer.INCardCustomerRecord = Db.Single<AcINCardCustomerSimple>(x => x.CardNumber == recHeader.CardNumber);
            

            var response = new CreateINCardCustomerSimpleResponse { Customer = customer };

            return response;
        }
    }
}
