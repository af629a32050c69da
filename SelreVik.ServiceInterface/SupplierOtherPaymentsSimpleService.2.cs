/*
 * Returns one page of a customer's outstanding documents. The Get handler fills in a missing
 * currency or company from the database, runs a stored procedure for the full listing, then takes
 * one page from it in memory. It reports both the total row count and the count on that page. The
 * supplier service above holds only a page-size constant and has no handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SelreVik.ServiceModel.Validators;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;
using SmartAccLibrary.Client;
using SmartAccLibrary.ServiceModel;
using SmartAccLibrary.ServiceModel.Reports.Manager;
using SmartAccLibrary.ServiceModel.Reports.DevExpress.ArReports;
using SmartAccLibrary.ServiceModel.Types;
using SmartAccLibrary.ServiceInterface;
using SmartAccLibrary.ServiceInterface.Validators;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SupplierOtherPaymentsSimpleService : Service
    {
        private const int PageCount = 20;

        public SupplierOtherPaymentsSimpleService() { }
    }

    [Authenticate]
    public class CustomerOutstandingDocumentListingService : Service
    {
        [RequiredPermission("CustomerOutstandingDocumentListing-Enquiry.GET")]
        public CustomerOutstandingDocumentListingResponse Get(CustomerOutstandingDocumentListing request)
        {
            // Records per page. Without it, the field's 99999 default puts nearly every row on one
            // page.
            PageCount = request.RecordsPerPage ?? PageCount;
            var recordCount = 0;
            var recordCountInPage = 0;
            var result = new List<pfapi70060GetCustomerOutstandingDocumentListing>();
            var fromCurrencyID = "";
            var fromCompanyID = "";

            if (!string.IsNullOrEmpty(request.AcCurrencyID))
            {
                fromCurrencyID = request.AcCurrencyID;
            }
            else
            {
                // When no currency is given, the customer's own currency is used. The customer
                // must exist, because the first returned row is read directly.
                var customer = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", new[] { Db.CreateParam("AcCustomerID", request.AcCustomerID, null, DbType.String) });
                fromCurrencyID = customer[0].AcCurrencyID;
            }

            if (!string.IsNullOrEmpty(request.AcCompanyID))
            {
                fromCompanyID = request.AcCompanyID;
            }
            else
            {
                // When no company is given, the company with the most recent EditDate is used.
                fromCompanyID = this.Db.Scalar<string>("SELECT TOP 1 AcCompanyID FROM AcCompany ORDER BY EditDate DESC");
            }

            // The timeout is in seconds and applies to the procedure call below, which returns the
            // whole listing before any paging.
            Db.SetCommandTimeout(600);
            var queryResult = new List<pfapi70060GetCustomerOutstandingDocumentListing>();
            queryResult = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @strAcCurrencyID, @strAcCompanyID", new { AcCustomerID = request.AcCustomerID, strAcCurrencyID = fromCurrencyID, strAcCompanyID = fromCompanyID });

            if (queryResult.Count > 0)
            {
                // Page defaults to 1. For example, Page 3 with 10 per page skips 20 rows and takes
                // rows 21 to 30.
                result.AddRange((queryResult.Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount)).ToList());
                // TotalRecords counts every row the procedure returned, not just the rows on this
                // page.
                recordCount = queryResult.Count;
                recordCountInPage = result.Count;
            }

            if(result == null)
            {
                return new CustomerOutstandingDocumentListingResponse();
            }
                
            return new CustomerOutstandingDocumentListingResponse
            {
                CustomerOutstandingDocumentListing = result,
                TotalRecords = recordCount,
                TotalRecordsInPage = recordCountInPage
            };
        }

        /// <summary>
        /// Fallback page size, replaced at the start of Get when the request gives RecordsPerPage.
        /// </summary>
        private int PageCount = 99999;

        public CustomerOutstandingDocumentListingService() { }
    }
}
