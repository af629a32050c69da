/*
 * Lists a customer's outstanding documents one page at a time. Any missing currency is taken from
 * the customer's record, and any missing company is taken from the most recently edited company
 * row. The stored procedure is then called with those three values, and the full result is paged
 * in memory. The response carries the page together with both the full and the page record counts.
 */
using Microsoft.VisualBasic;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CustomerOutstandingDocumentListingService : Service
    {
        public CustomerOutstandingDocumentListingService() { }

        /// <summary>
        /// Default page size, used when the request gives no RecordsPerPage. The large value means
        /// that, in practice, everything arrives as one page.
        /// </summary>
        private int PageCount = 99999;

        [RequiredPermission("CustomerOutstandingDocumentListing-Enquiry.GET")]
        public CustomerOutstandingDocumentListingResponse Get(CustomerOutstandingDocumentListing request)
        {
            // The request value overwrites the field itself, so it sets the page size used below.
            PageCount = request.RecordsPerPage ?? PageCount;
            int TotalRecords = 0;
            int TotalRecordsInPage = 0;
            List<pfapi70060GetCustomerOutstandingDocumentListing> result = new List<pfapi70060GetCustomerOutstandingDocumentListing>();

            string AcCurrencyID = "";
            string AcCompanyID = "";

            if (!string.IsNullOrEmpty(request.AcCurrencyID))
            {
                AcCurrencyID = request.AcCurrencyID;
            }
            else
            {
                // Only AcCurrencyID from the first row is used. If no customer row matches,
                // indexing [0] throws.
                AcCurrencyID = Db.SqlList<AcCustomer>("SELECT AcCustomerID, AcCurrencyID FROM AcCustomer WHERE AcCustomerID = @AcCustomerID",
                    new[]
                    {
                        Db.CreateParam("AcCustomerID", request.AcCustomerID, null, DbType.String)
                    })[0].AcCurrencyID;
            }

            if (!string.IsNullOrEmpty(request.AcCompanyID))
            {
                AcCompanyID = request.AcCompanyID;
            }
            else
            {
                // Picks the company row with the latest EditDate. The result is null if the table
                // is empty.
                AcCompanyID = Db.Scalar<string>("SELECT TOP 1 AcCompanyID FROM AcCompany ORDER BY EditDate DESC");
            }

            // Raises the command timeout to 600 seconds for the procedure call that follows.
            Db.SetCommandTimeout(600);
            var DataList = new List<pfapi70060GetCustomerOutstandingDocumentListing>();
            DataList = Db.SqlList<pfapi70060GetCustomerOutstandingDocumentListing>("EXEC dbo.pfapi70060GetCustomerOutstandingDocumentListing @AcCustomerID, @strAcCurrencyID, @strAcCompanyID",
                new
                {
                    AcCustomerID = request.AcCustomerID,
                    strAcCurrencyID = AcCurrencyID,
                    strAcCompanyID = AcCompanyID
                });


            if (DataList.Count > 0)
            {
                // Page defaults to 1. For example, Page 3 with PageCount 20 skips 40 rows and
                // takes up to 20. A page past the end yields an empty list.
                result.AddRange(DataList.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
                // TotalRecords counts every row returned by the procedure, not just this page.
                TotalRecords = DataList.Count;
                TotalRecordsInPage = result.Count;
            }

            //Response
            if (result == null) { return new CustomerOutstandingDocumentListingResponse { }; }
            // When the procedure returns no rows, the list is empty and both counts stay 0.
            return new CustomerOutstandingDocumentListingResponse
            {
                CustomerOutstandingDocumentListing = result,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage
            };
        }

    }
}
