/*
 * Serves read-only, paged lists of stock adjustment types and stock colours to authenticated
 * callers who hold the matching GET permission. Each Get loads every row of its table through
 * OrmLite, either keeps just the requested ID or sorts by description, then cuts one page out of
 * that list in memory. The two services follow the same steps and share no state.
 */
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Net.Http;
using System.Web;
using SmartAccLibrary;
using SelreVik.ServiceInterface;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockAdjustmentTypesService : Service
    {
        /// <summary>
        /// Default page size. Get overwrites it with the request's RecordsPerPage whenever one is
        /// sent.
        /// </summary>
        private int RecordPerPage = 20;

        #region Stock Adjustment
        [RequiredPermission("StockAdjustmentType-Setup.GET")]
        public StockAdjustmentTypesResponse Get(StockAdjustmentTypes request)
        {
            // The request value replaces the field itself, so the field keeps that size after this
            // call.
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int ToRecords = 0, Count=0;
            List<AcStockAdjustmentType> _StockAdjustmentTypes = new List<AcStockAdjustmentType>();
            List<AcStockAdjustmentType> _StockAdjustmentTypesResult = new List<AcStockAdjustmentType>();

            if (request.AcStockAdjustmentTypeID != null)
            {
                // Db.Select returns the whole table as a list, so this Where filter runs in memory
                // rather than in SQL.
                _StockAdjustmentTypesResult =Db.Select<AcStockAdjustmentType>().Where(o => o.AcStockAdjustmentTypeID == request.AcStockAdjustmentTypeID).ToList();
            }
            else
            {
                _StockAdjustmentTypesResult = Db.Select<AcStockAdjustmentType>().OrderBy(p => p.AcStockAdjustmentTypeDesc).ToList();
            }

            if(_StockAdjustmentTypesResult.Count>0)
            {
                // Page defaults to 1. For example, Page 3 at 20 per page skips 40 rows; with 45
                // rows that leaves 5. A Page of 0 or less gives a negative skip, which Skip treats
                // as 0, so the first page is returned.
                _StockAdjustmentTypes.AddRange(_StockAdjustmentTypesResult.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                ToRecords = _StockAdjustmentTypesResult.Count;
                Count = _StockAdjustmentTypes.Count;
            }

            // A page past the last row returns an empty response whose totals are 0, even when the
            // table has rows.
            if (_StockAdjustmentTypes.Count == 0)
                return new StockAdjustmentTypesResponse
                {
                };

            return new StockAdjustmentTypesResponse
            {
                StockAdjustmentTypes = _StockAdjustmentTypes,
                TotalRecords = ToRecords,
                TotalRecordsInPage = Count,
            };

        }
        #endregion
    }
    
    [Authenticate]
    public class StockColorsService : Service
    {
        /// <summary>
        /// Default page size, overwritten by Get in the same way as in the adjustment type service.
        /// </summary>
        private int RecordPerPage = 20;

        #region Stock Color
        [RequiredPermission("StockColor-Setup.GET")]
        public StockColorsResponse Get(StockColors request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int ToRecords = 0, Count = 0;
            List<AcStockColor> _StockColors = new List<AcStockColor>();
            List<AcStockColor> _StockColorsResult = new List<AcStockColor>();

            if (request.AcStockColorID != null)
            {
                _StockColorsResult = Db.Select<AcStockColor>().Where(o => o.AcStockColorID == request.AcStockColorID).ToList();
            }
            else
            {
                _StockColorsResult = Db.Select<AcStockColor>().OrderBy(p => p.AcStockColorDesc).ToList();
            }

            if (_StockColorsResult.Count > 0)
            {
                // Uses the same paging arithmetic as the adjustment type list, over the colours
                // ordered by description.
                _StockColors.AddRange(_StockColorsResult.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                ToRecords = _StockColorsResult.Count;
                Count = _StockColors.Count;
            }

            if (_StockColors.Count == 0)
                return new StockColorsResponse
                {
                };

            return new StockColorsResponse
            {
                StockColors = _StockColors,
                TotalRecords = ToRecords,
                TotalRecordsInPage = Count,
            };

        }
        #endregion
    }
}
