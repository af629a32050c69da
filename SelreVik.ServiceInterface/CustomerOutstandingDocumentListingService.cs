/*
 * Serves a GET enquiry that lists a customer's outstanding documents one page at a time. It first
 * settles the currency and the company. Each comes from the request when given; otherwise the
 * currency is read from the customer record and the company is the most recently edited AcCompany
 * row. These two values and the customer ID go to pfapi70060GetCustomerOutstandingDocumentListing.
 * Its full result is loaded and then cut down to the requested page in memory, and the response
 * reports the page rows, the total row count and the count on this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SmartAccLibrary;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerOutstandingDocumentListingService : Service
    {
        /// <summary>
        /// Default page size, large enough that a request without RecordsPerPage gets every row on
        /// one page; RecordsPerPage replaces it when supplied.
        /// </summary>
        private int PageCount = 99999;

        [RequiredPermission("CustomerOutstandingDocumentListing-Enquiry.GET")]

        public CustomerOutstandingDocumentListingResponse Get(CustomerOutstandingDocumentListing request)
        {
            PageCount = request.RecordsPerPage ?? PageCount;

            var totalRecords = 0;
            var totalRecordsInPage = 0;
            var processedRecords = new List<pfapi70060GetCustomerOutstandingDocumentListing>();
            string acCurrencyID = "";
            string acCompanyID = "";

            if (!string.IsNullOrEmpty(request.AcCurrencyID))
            {
                acCurrencyID = request.AcCurrencyID;
            }
            else
            {
                // Reads the customer's own currency, taking AcCurrencyID from the first matching
                // row.
                var acCustomerList = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID", Db.CreateParam("AcCustomerID", request.AcCustomerID, System.Data.DbType.String));
                acCurrencyID = acCustomerList[0].AcCurrencyID;
            }

            if (!string.IsNullOrEmpty(request.AcCompanyID))
            {
                acCompanyID = request.AcCompanyID;
            }
            else
            {
                acCompanyID = Db.Scalar<string>("SELECT TOP 1 AcCompanyID FROM AcCompany ORDER BY EditDate DESC");
            }

            // Allows the procedure up to 600 seconds on this connection.
            Db.SetCommandTimeout(600);

            List<pfapi70060GetCustomerOutstandingDocumentListing> QueryCustomerOutstandingDocumentListing = new List<pfapi70060GetCustomerOutstandingDocumentListing>();

            QueryCustomerOutstandingDocumentListing = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @strAcCurrencyID, @strAcCompanyID", new { request.AcCustomerID, strAcCurrencyID = acCurrencyID, strAcCompanyID = acCompanyID }); //Raw SQL

            if (QueryCustomerOutstandingDocumentListing.Count > 0)
            {
                // Page is 1-based and defaults to 1; e.g. Page 3 with RecordsPerPage 50 skips 100
                // rows and takes 50, so a page past the end gives an empty list while TotalRecords
                // still holds the full count.
                processedRecords.AddRange(QueryCustomerOutstandingDocumentListing.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
                totalRecords = QueryCustomerOutstandingDocumentListing.Count();
                totalRecordsInPage = processedRecords.Count();
            }

            if (processedRecords == null)
                return new CustomerOutstandingDocumentListingResponse();

            return new CustomerOutstandingDocumentListingResponse { 
                CustomerOutstandingDocumentListing = processedRecords,
                TotalRecords = totalRecords,
                TotalRecordsInPage = totalRecordsInPage
            };
        }
    }
}
