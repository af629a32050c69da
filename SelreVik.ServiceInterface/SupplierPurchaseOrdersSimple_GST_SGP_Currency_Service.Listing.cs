/*
 * Builds a filtered list of supplier purchase order headers and pairs each header with its detail
 * lines. Each filter field set on the request adds one condition to a single OrmLite query. Fields
 * left unset add nothing, except the balance condition, which is always applied. The query returns
 * at most 500 headers, ordered by document number descending. All detail rows are then loaded
 * once, grouped by header number and attached to the matching headers.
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
using System.Text;

namespace SelreVik.ServiceInterface
{
    public partial class SupplierPurchaseOrdersSimple_GST_SGP_Currency_Service : Service
	{

        /// <summary>
        /// Note: common
        /// </summary>
        public object Get(SupplierPurchaseOrdersSimple_GST_SGP_Currency request)
        {
            DateTime fromDate = new DateTime();
            DateTime toDate = new DateTime();
            DateTime fromEditDate = new DateTime();
            DateTime toEditDate = new DateTime();
            
            // Each Where call below adds one condition to this single expression, and OrmLite
            // joins them with AND, so a row is returned only when it satisfies every filter the
            // request sets.
            var obj = Db.From<AcSupPurchaseOrderMSimple_GST_SGP_Currency>();
            if (!string.IsNullOrEmpty(request.DocumentNumberFrom) && !string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                // With both bounds set, the range is inclusive: a number equal to either end
                // matches, and so does one after From and before To. Numbers are compared as text,
                // so numbers of different lengths sort by character order and not by numeric
                // value.
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberFrom || x.AcSupPurchaseOrderMID == request.DocumentNumberTo || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberFrom) == 1 && x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberTo) == -1);
            }
            else if (string.IsNullOrEmpty(request.DocumentNumberFrom) && !string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberTo || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberTo) == -1);
            }
            else if (!string.IsNullOrEmpty(request.DocumentNumberFrom) && string.IsNullOrEmpty(request.DocumentNumberTo))
            {
                obj.Where(x => x.AcSupPurchaseOrderMID == request.DocumentNumberFrom || x.AcSupPurchaseOrderMID.CompareTo(request.DocumentNumberFrom) == 1);
            }
            if (!string.IsNullOrEmpty(request.DocumentDateFrom) && !string.IsNullOrEmpty(request.DocumentDateTo))
            {
                // DateTime.Parse reads the text in the server's current culture and throws on text
                // it cannot read. Both bounds are inclusive, and a bound given without a time
                // parses to midnight.
                obj.Where(a => a.DocumentDate >= DateTime.Parse(request.DocumentDateFrom) && a.DocumentDate <= DateTime.Parse(request.DocumentDateTo));
                fromDate = DateTime.Parse(request.DocumentDateFrom);
                toDate = DateTime.Parse(request.DocumentDateTo);
            }
            else if (string.IsNullOrEmpty(request.DocumentDateFrom) && !string.IsNullOrEmpty(request.DocumentDateTo))
            {
                obj.Where(x => x.DocumentDate <= DateTime.Parse(request.DocumentDateTo));
                toDate = DateTime.Parse(request.DocumentDateTo);
            }
            else if (!string.IsNullOrEmpty(request.DocumentDateFrom) && string.IsNullOrEmpty(request.DocumentDateTo))
            {
                obj.Where(x => x.DocumentDate >= DateTime.Parse(request.DocumentDateFrom));
                fromDate = DateTime.Parse(request.DocumentDateFrom);
                toDate = DateTime.Now.Date;
            }
            else
            {
                fromDate = new DateTime(1900, 1, 1);
                toDate = DateTime.Now.Date;
            }
            
            if (!string.IsNullOrEmpty(request.EditDateFrom) && !string.IsNullOrEmpty(request.EditDateTo))
            {
                // A To value without a time parses to midnight. When EditDate carries a time of
                // day, edits made later on that last day fall outside the range.
                obj.Where(a => a.EditDate >= DateTime.Parse(request.EditDateFrom) && a.EditDate <= DateTime.Parse(request.EditDateTo));
                fromEditDate = DateTime.Parse(request.EditDateFrom);
                toEditDate = DateTime.Parse(request.EditDateTo);
            }
            else if (string.IsNullOrEmpty(request.EditDateFrom) && !string.IsNullOrEmpty(request.EditDateTo))
            {
                obj.Where(x => x.EditDate <= DateTime.Parse(request.EditDateTo));
                toEditDate = DateTime.Parse(request.EditDateTo);
            }
            else if (!string.IsNullOrEmpty(request.EditDateFrom) && string.IsNullOrEmpty(request.EditDateTo))
            {
                obj.Where(x => x.EditDate >= DateTime.Parse(request.EditDateFrom));
                fromEditDate = DateTime.Parse(request.EditDateFrom);
                // if not supply default to current date
                toEditDate = DateTime.Now.Date;
            }
            else
            {
                fromEditDate = new DateTime(1900, 1, 1);
                toEditDate = DateTime.Now.Date;
            }

            if (!string.IsNullOrEmpty(request.AcSupplierID))
            {
                obj.Where(x => x.AcSupplierID == request.AcSupplierID);
            }
            if (!string.IsNullOrEmpty(request.DocumentAmountFrom) && !string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                // Convert.ToDecimal parses the amount text in the current culture, and a
                // non-numeric value throws rather than being ignored.
                obj.Where(x => x.DocumentFinalAmount >= Convert.ToDecimal(request.DocumentAmountFrom) && x.DocumentFinalAmount <= Convert.ToDecimal(request.DocumentAmountTo));
            }
            else if (string.IsNullOrEmpty(request.DocumentAmountFrom) && !string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                obj.Where(x => x.DocumentFinalAmount <= Convert.ToDecimal(request.DocumentAmountTo));
            }
            else if (!string.IsNullOrEmpty(request.DocumentAmountFrom) && string.IsNullOrEmpty(request.DocumentAmountTo))
            {
                obj.Where(x => x.DocumentFinalAmount >= Convert.ToDecimal(request.DocumentAmountFrom));
            }
            // The content of MatchingStatus is never read. Any non-empty value keeps only orders
            // whose balance is exactly zero, and an empty value keeps only balances above zero, so
            // an order with a negative balance never appears.
            if (!string.IsNullOrEmpty(request.MatchingStatus))
            {
                    obj.Where(x => x.DocumentBalance == decimal.Zero);
            }
            else
            {
                obj.Where(x => x.DocumentBalance > decimal.Zero);
            } 

            // Each remark term is a substring match, so a term of ab matches any remark that
            // contains ab anywhere.
            if (!string.IsNullOrEmpty(request.ExtraRemark1))
            {
                obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark1));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark2))
            {
                obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark2));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark3))
            {
                    obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark3));
            }

            if (!string.IsNullOrEmpty(request.ExtraRemark4))
            {
                    obj.Where(x => x.ExtraRemark1.Contains(request.ExtraRemark4));
            }

            // The cap applies to the sorted query, so the result holds at most the 500 highest
            // document numbers in descending text order.
            obj.Limit(500);

            List<AcSupPurchaseOrderMSimple_GST_SGP_Currency> orders = Db.Select<AcSupPurchaseOrderMSimple_GST_SGP_Currency>(obj.OrderByDescending(x => x.AcSupPurchaseOrderMID));

            // This reads every detail row in the table, not only those of the returned headers,
            // and groups them by header number. A lookup returns an empty sequence for a missing
            // key, so a header with no details gets an empty list.
            var orderDetailsLookup = Db.Select<AcSupPurchaseOrderDSimple_GST_SGP_Currency>().ToLookup(x => x.AcSupPurchaseOrderMID);
      
            return new SupplierPurchaseOrdersSimple_GST_SGP_Currency_Response
            {
                PurchaseOrders = orders.Select(o => new SupplierPurchaseOrderSimple_GST_SGP_Currency
                {
                    DocumentHeader = o,
                    DocumentDetails = orderDetailsLookup[o.AcSupPurchaseOrderMID].ToList()
                }).ToList()
            };
        }
    }
}
