/*
 * Lists stock issue types for authenticated callers with the GET permission, one page at a time.
 * It either looks up one type by ID or takes every type sorted by description. It then cuts out
 * the requested page and returns that page with the total match count and the page's row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceInterface;

using SelreVik.ServiceModel.Types;
using System.Data;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockIssueTypesService : Service
    {
        /// <summary>
        /// Default page size of 20. Get overwrites it whenever a request supplies its own size.
        /// </summary>
        private int RecordPerPage = 20;
        // Get all stock issue types
        [RequiredPermission("StockIssueType-Setup.GET")]
        public StockIssueTypesResponse Get(StockIssueTypes request)
        {
            // A supplied RecordsPerPage replaces the current value. Without one, the existing
            // value (20 by default) is used.
            RecordPerPage = request.RecordsPerPage == null ? RecordPerPage : request.RecordsPerPage.GetValueOrDefault();

            var totalRecData = 0;
            var totalRecDataInPage = 0;

            List<AcStockIssueType> resultsData = new List<AcStockIssueType>();
            IEnumerable<AcStockIssueType> stockIssueRecordRows;
            if (request.AcStockIssueTypeID != null)
            {
                // Db.Select<AcStockIssueType>() loads the whole table, and the ID filter then runs
                // in memory on the loaded list.
                stockIssueRecordRows = Db.Select<AcStockIssueType>().Where(o => o.AcStockIssueTypeID == request.AcStockIssueTypeID);
            }
            else
            {
                stockIssueRecordRows = Db.Select<AcStockIssueType>().OrderBy(p => p.AcStockIssueTypeDesc);
            }

            if (stockIssueRecordRows.ToList().Count > 0)
            {
                // Page defaults to 1. For example, Page 3 with 20 per page skips 40 rows and takes
                // rows 41 to 60.
                resultsData.AddRange(stockIssueRecordRows.ToList().Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage));
                totalRecData = stockIssueRecordRows.ToList().Count();
                totalRecDataInPage = resultsData.Count();
            }

            // A page with no rows, such as an unknown ID or a page past the end, returns a default
            // response with no list or totals set.
            if (resultsData.Count == 0)
                return new StockIssueTypesResponse();

            return new StockIssueTypesResponse { StockIssueTypes = resultsData, TotalRecords = totalRecData, TotalRecordsInPage = totalRecDataInPage };
        }

    }
}
