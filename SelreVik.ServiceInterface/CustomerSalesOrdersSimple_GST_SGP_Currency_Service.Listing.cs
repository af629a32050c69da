/*
 * Searches customer sales orders in the Simple GST currency views and returns each matching header
 * together with its detail lines. Get builds one OrmLite SqlExpression from the request and adds
 * one condition for every filter field that is set. It then runs that expression either for one
 * page or for all matches. The paged path fetches each header's details with its own query. The
 * unpaged path fetches all details in one query keyed on the collected header IDs and groups them
 * in memory. The response wraps a list of header-and-details pairs, which is empty when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every operation needs an authenticated session. Create and recreate also need their own
    /// permissions, and the search needs none beyond sign-in.
    /// </summary>
    public partial class CustomerSalesOrdersSimple_GST_SGP_Currency_Service : ServiceStack.Service
    {


        /// <summary>
        /// CustomerSalesOrder Get
        /// </summary>
        public object Get(CustomerSalesOrdersSimple_GST_SGP_Currency request)
        {
            // Search: each filter applies only when its request field is non-null, and all filters
            // are combined with AND.
            OrmLiteConfig.SetCommandTimeout(Db, 600);

            // Starts empty, so a search with no matches still returns an empty list rather than
            // null. The paged branch appends to it, while the unpaged branch replaces it with the
            // list built by ConvertAll.
            var res = new List<CustomerSalesOrderSimple_GST_SGP_Currency>();

            // The query is built on the Simple GST currency header view and runs once at the end,
            // paged or not.
            var ac_c = Db.From<AcCusSalesOrderMSimple_GST_SGP_Currency>();

            // Each comparison is translated into the SQL WHERE clause, so filtering happens in the
            // database and not on rows already read. The lambdas capture the request, so the
            // values used are the ones the request holds when the query is built.
            ac_c.WhereIf(r => r.IsCancel == request.IsCancel, request.IsCancel != null);
            ac_c.WhereIf(r => r.AcCompanyID == request.AcCompanyID, request.AcCompanyID != null);
            ac_c.WhereIf(r => r.AcCurrencyID == request.AcCurrencyID, request.AcCurrencyID != null);
            ac_c.WhereIf(r => r.AcCustomerID == request.AcCustomerID, request.AcCustomerID != null);
            ac_c.WhereIf(r => r.AcCusSalesOrderMID == request.AcCusSalesOrderMID, request.AcCusSalesOrderMID != null);
            // The request field here is CountryID while the column is AcCountryID. It is the only
            // identifier filter in this group whose two names differ, so keep that in mind when
            // adding fields.
            ac_c.WhereIf(r => r.AcCountryID == request.CountryID, request.CountryID != null);
            ac_c.WhereIf(r => r.AcLocationID == request.AcLocationID, request.AcLocationID != null);
            ac_c.WhereIf(r => r.AcSalesmanID == request.AcSalesmanID, request.AcSalesmanID != null);
            ac_c.WhereIf(r => r.AcTermID == request.AcTermID, request.AcTermID != null);
            ac_c.WhereIf(r => r.RefDocumentNo == request.RefDocumentNo, request.RefDocumentNo != null);

            // A range filter needs both ends. With only From or only To the outer test passes, but
            // WhereIf adds nothing, so that range is ignored.
            if (request.DocumentDateFrom.HasValue || request.DocumentDateTo.HasValue)
                ac_c.WhereIf(r => r.DocumentDate >= request.DocumentDateFrom && r.DocumentDate <= request.DocumentDateTo, request.DocumentDateFrom.HasValue && request.DocumentDateTo.HasValue);
            // This is a second range on the same DocumentDate column. When both ranges are
            // complete, a row must fall inside both of them, which narrows the result to their
            // overlap. Example: 1 to 31 March and 15 March to 15 April keep only orders dated 15
            // to 31 March.
            if (request.FromDocumentDateFrom.HasValue || request.FromDocumentDateTo.HasValue)
                ac_c.WhereIf(r => r.DocumentDate >= request.FromDocumentDateFrom && r.DocumentDate <= request.FromDocumentDateTo, request.FromDocumentDateFrom.HasValue && request.FromDocumentDateTo.HasValue);

            // These two ranges use plain Where behind a test on both ends, with the same result:
            // one end alone adds no filter.
            if (request.TotalMatchAmountFrom.HasValue && request.TotalMatchAmountTo.HasValue)
                ac_c.Where(r => r.TotalMatchAmount >= request.TotalMatchAmountFrom && r.TotalMatchAmount <= request.TotalMatchAmountTo);
            // Both ends are tested before Where is called, so neither bound is null when its
            // comparison is turned into SQL.
            if (request.TotalMatchQuantityFrom.HasValue && request.TotalMatchQuantityTo.HasValue)
                ac_c.Where(r => r.TotalMatchQuantity >= request.TotalMatchQuantityFrom && r.TotalMatchQuantity <= request.TotalMatchQuantityTo);

            // Amount ranges are inclusive at both ends. Example: From 100 and To 200 keep orders
            // with a final amount of exactly 100 or 200.
            if (request.DocumentFinalAmountFrom.HasValue || request.DocumentFinalAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentFinalAmount >= request.DocumentFinalAmountFrom && r.DocumentFinalAmount <= request.DocumentFinalAmountTo, request.DocumentFinalAmountFrom.HasValue && request.DocumentFinalAmountTo.HasValue);
            // If From is greater than To, no value can satisfy both comparisons, so the search
            // returns no rows at all. Example: From 500 and To 100 gives an empty result, not a
            // swapped range.
            if (request.DocumentLocalFinalAmountFrom.HasValue || request.DocumentLocalFinalAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalFinalAmount >= request.DocumentLocalFinalAmountFrom && r.DocumentLocalFinalAmount <= request.DocumentLocalFinalAmountTo, request.DocumentLocalFinalAmountFrom.HasValue && request.DocumentLocalFinalAmountTo.HasValue);
            if (request.DocumentNetAmountFrom.HasValue || request.DocumentNetAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentNetAmount >= request.DocumentNetAmountFrom && r.DocumentNetAmount <= request.DocumentNetAmountTo, request.DocumentNetAmountFrom.HasValue && request.DocumentNetAmountTo.HasValue);
            // Ranges and the exact-value filters further down may be sent together. Each adds its
            // own AND condition, so a row must meet all of them to be returned.
            if (request.DocumentItemGrossTotalFrom.HasValue || request.DocumentItemGrossTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGrossTotal >= request.DocumentItemGrossTotalFrom && r.DocumentItemGrossTotal <= request.DocumentItemGrossTotalTo, request.DocumentItemGrossTotalFrom.HasValue && request.DocumentItemGrossTotalTo.HasValue);
            if (request.DocumentItemDiscountTotalFrom.HasValue || request.DocumentItemDiscountTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemDiscountTotal >= request.DocumentItemDiscountTotalFrom && r.DocumentItemDiscountTotal <= request.DocumentItemDiscountTotalTo, request.DocumentItemDiscountTotalFrom.HasValue && request.DocumentItemDiscountTotalTo.HasValue);
            if (request.DocumentItemTotalPriceFrom.HasValue || request.DocumentItemTotalPriceTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemTotalPrice >= request.DocumentItemTotalPriceFrom && r.DocumentItemTotalPrice <= request.DocumentItemTotalPriceTo, request.DocumentItemTotalPriceFrom.HasValue && request.DocumentItemTotalPriceTo.HasValue);
            if (request.DocumentLocalNetAmountFrom.HasValue || request.DocumentLocalNetAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalNetAmount >= request.DocumentLocalNetAmountFrom && r.DocumentLocalNetAmount <= request.DocumentLocalNetAmountTo, request.DocumentLocalNetAmountFrom.HasValue && request.DocumentLocalNetAmountTo.HasValue);
            if (request.DocumentLocalItemGrossTotalFrom.HasValue || request.DocumentLocalItemGrossTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemGrossTotal >= request.DocumentLocalItemGrossTotalFrom && r.DocumentLocalItemGrossTotal <= request.DocumentLocalItemGrossTotalTo, request.DocumentLocalItemGrossTotalFrom.HasValue && request.DocumentLocalItemGrossTotalTo.HasValue);
            if (request.DocumentLocalItemDiscountTotalFrom.HasValue || request.DocumentLocalItemDiscountTotalTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotal >= request.DocumentLocalItemDiscountTotalFrom && r.DocumentLocalItemDiscountTotal <= request.DocumentLocalItemDiscountTotalTo, request.DocumentLocalItemDiscountTotalFrom.HasValue && request.DocumentLocalItemDiscountTotalTo.HasValue);
            if (request.DocumentLocalItemTotalPriceFrom.HasValue || request.DocumentLocalItemTotalPriceTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemTotalPrice >= request.DocumentLocalItemTotalPriceFrom && r.DocumentLocalItemTotalPrice <= request.DocumentLocalItemTotalPriceTo, request.DocumentLocalItemTotalPriceFrom.HasValue && request.DocumentLocalItemTotalPriceTo.HasValue);

            //******************************GST SG system*****************************************************

            if (request.DocumentItemGSTAmountFrom.HasValue || request.DocumentItemGSTAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGSTAmount >= request.DocumentItemGSTAmountFrom && r.DocumentItemGSTAmount <= request.DocumentItemGSTAmountTo, request.DocumentItemGSTAmountFrom.HasValue && request.DocumentItemGSTAmountTo.HasValue);
            if (request.ItemGrossTotalWithoutGSTFrom.HasValue || request.ItemGrossTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGrossTotalWithoutGST >= request.DocumentItemGrossTotalWithoutGSTFrom && r.DocumentItemGrossTotalWithoutGST <= request.DocumentItemGrossTotalWithoutGSTTo, request.DocumentItemGrossTotalWithoutGSTFrom.HasValue && request.DocumentItemGrossTotalWithoutGSTTo.HasValue);
            if (request.DocumentItemDiscountAmountWithoutGSTFrom.HasValue || request.DocumentItemDiscountAmountWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithoutGST >= request.DocumentItemDiscountAmountWithoutGSTFrom && r.DocumentItemDiscountAmountWithoutGST <= request.DocumentItemDiscountAmountWithoutGSTTo, request.DocumentItemDiscountAmountWithoutGSTFrom.HasValue && request.DocumentItemDiscountAmountWithoutGSTTo.HasValue);
            if (request.DocumentItemTotalPriceWithoutGSTFrom.HasValue || request.DocumentItemTotalPriceWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemTotalPriceWithoutGST >= request.DocumentItemTotalPriceWithoutGSTFrom && r.DocumentItemTotalPriceWithoutGST <= request.DocumentItemTotalPriceWithoutGSTTo, request.DocumentItemTotalPriceWithoutGSTFrom.HasValue && request.DocumentItemTotalPriceWithoutGSTTo.HasValue);

            if (request.ItemLocalGSTAmountFrom.HasValue || request.ItemLocalGSTAmountTo.HasValue)
                ac_c.WhereIf(r => r.DocumentItemGSTAmount >= request.ItemLocalGSTAmountFrom && r.DocumentItemLocalGSTAmount <= request.ItemLocalGSTAmountTo, request.ItemLocalGSTAmountFrom.HasValue && request.ItemLocalGSTAmountTo.HasValue);
            if (request.DocumentLocalItemGrossTotalWithoutGSTFrom.HasValue || request.DocumentLocalItemGrossTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithoutGST >= request.DocumentLocalItemGrossTotalWithoutGSTFrom && r.DocumentLocalItemGrossTotalWithoutGST <= request.DocumentLocalItemGrossTotalWithoutGSTTo, request.DocumentLocalItemGrossTotalWithoutGSTFrom.HasValue && request.DocumentLocalItemGrossTotalWithoutGSTTo.HasValue);
            if (request.DocumentLocalItemDiscountTotalWithoutGSTFrom.HasValue || request.DocumentLocalItemDiscountTotalWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithoutGST >= request.DocumentLocalItemDiscountTotalWithoutGSTFrom && r.DocumentLocalItemDiscountTotalWithoutGST <= request.DocumentLocalItemDiscountTotalWithoutGSTTo, request.DocumentLocalItemDiscountTotalWithoutGSTFrom.HasValue && request.DocumentLocalItemDiscountTotalWithoutGSTTo.HasValue);
            if (request.DocumentLocalItemTotalPriceWithoutGSTFrom.HasValue || request.DocumentLocalItemTotalPriceWithoutGSTTo.HasValue)
                ac_c.WhereIf(r => r.DocumentLocalItemTotalPriceWithoutGST >= request.DocumentLocalItemTotalPriceWithoutGSTFrom && r.DocumentLocalItemTotalPriceWithoutGST <= request.DocumentLocalItemTotalPriceWithoutGSTTo, request.DocumentLocalItemTotalPriceWithoutGSTFrom.HasValue && request.DocumentLocalItemTotalPriceWithoutGSTTo.HasValue);

            //******************************GST SG system*****************************************************

            ac_c.WhereIf(r => r.AccountNoDiscount == request.AccountNoDiscount, request.AccountNoDiscount != null);
            ac_c.WhereIf(r => r.AccountNoGST == request.AccountNoGST, request.AccountNoGST != null);
            ac_c.WhereIf(r => r.AccountNoTax == request.AccountNoTax, request.AccountNoTax != null);
            ac_c.WhereIf(r => r.AccountNoTrade == request.AccountNoTrade, request.AccountNoTrade != null);
            ac_c.WhereIf(r => r.AcAccountDepartmentID == request.AcAccountDepartmentID, request.AcAccountDepartmentID != null);
            ac_c.WhereIf(r => r.AcAccountJobID == request.AcAccountJobID, request.AcAccountJobID != null);
            ac_c.WhereIf(r => r.ClosedByUser == request.ClosedByUser, request.ClosedByUser != null);

            // In SQL a comparison with a null column is never true. So once this range is applied,
            // orders with no ClosedDate are dropped even though they are not excluded by name.
            if (request.ClosedDateFrom.HasValue || request.ClosedDateTo.HasValue)
                ac_c.WhereIf(r => r.ClosedDate >= request.ClosedDateFrom && r.ClosedDate <= request.ClosedDateTo, request.ClosedDateFrom.HasValue && request.ClosedDateTo.HasValue);

            // The whole block is skipped when no flag is requested, so by default rows with any
            // ClosedIsActive value, including null, are returned.
            if (request.ClosedIsActive != null)
            {
                // Asking for "N" also returns rows whose ClosedIsActive is null, so unclosed
                // orders with no flag stored are included.
                if (request.ClosedIsActive == "N")
                {
                    // The explicit null test is needed because in SQL a comparison with null is
                    // unknown. ClosedIsActive == "N" alone would therefore leave out the rows that
                    // have no flag stored.
                    ac_c.Where(r => r.ClosedIsActive == null || r.ClosedIsActive == "N");
                }
                else
                {
                    // Any other value is matched exactly, and null rows are not returned.
                    ac_c.WhereIf(r => r.ClosedIsActive == request.ClosedIsActive, request.ClosedIsActive != null);
                }
            }


            ac_c.WhereIf(r => r.CreateBy == request.CreateBy, request.CreateBy != null);

            // Like every range here, both bounds are inclusive. A row created exactly at
            // CreateDateTo is kept, so a To value at midnight keeps only rows stamped at that
            // instant on its last day.
            if (request.CreateDateFrom.HasValue || request.CreateDateTo.HasValue)
                ac_c.WhereIf(r => r.CreateDate >= request.CreateDateFrom && r.CreateDate <= request.CreateDateTo, request.CreateDateFrom.HasValue && request.CreateDateTo.HasValue);

            // Exact match on the stored rate; no tolerance is applied.
            ac_c.WhereIf(r => r.CurrencyRate == request.CurrencyRate, request.CurrencyRate != null);

            ac_c.WhereIf(r => r.DeliveryDate == request.DeliveryDate, request.DeliveryDate != null);

            ac_c.WhereIf(r => r.DocumentCentBalance == request.DocumentCentBalance, request.DocumentCentBalance != null);

            ac_c.WhereIf(r => r.DocumentDiscountAmount == request.DocumentDiscountAmount, request.DocumentDiscountAmount != null);
            ac_c.WhereIf(r => r.DocumentDiscountType == request.DocumentDiscountType, request.DocumentDiscountType != null);

            // These GST totals are matched for exact equality, separately from the From/To ranges
            // above. Supplying an exact value and a range on the same column keeps only rows that
            // satisfy both conditions.
            ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithGST == request.DocumentItemDiscountAmountWithGST, request.DocumentItemDiscountAmountWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemDiscountAmountWithoutGST == request.DocumentItemDiscountAmountWithoutGST, request.DocumentItemDiscountAmountWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentItemGrossTotalWithGST == request.DocumentItemGrossTotalWithGST, request.DocumentItemGrossTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemGrossTotalWithoutGST == request.DocumentItemGrossTotalWithoutGST, request.DocumentItemGrossTotalWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentItemGSTAmount == request.DocumentItemGSTAmount, request.DocumentItemGSTAmount != null);
            ac_c.WhereIf(r => r.DocumentItemLocalGSTAmount == request.DocumentItemLocalGSTAmount, request.DocumentItemLocalGSTAmount != null);
            ac_c.WhereIf(r => r.DocumentItemTotalPriceWithGST == request.DocumentItemTotalPriceWithGST, request.DocumentItemTotalPriceWithGST != null);
            ac_c.WhereIf(r => r.DocumentItemTotalPriceWithoutGST == request.DocumentItemTotalPriceWithoutGST, request.DocumentItemTotalPriceWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithGST == request.DocumentLocalItemDiscountTotalWithGST, request.DocumentLocalItemDiscountTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemDiscountTotalWithoutGST == request.DocumentLocalItemDiscountTotalWithoutGST, request.DocumentLocalItemDiscountTotalWithoutGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithGST == request.DocumentLocalItemGrossTotalWithGST, request.DocumentLocalItemGrossTotalWithGST != null);
            ac_c.WhereIf(r => r.DocumentLocalItemGrossTotalWithoutGST == request.DocumentLocalItemGrossTotalWithoutGST, request.DocumentLocalItemGrossTotalWithoutGST != null);

            ac_c.WhereIf(r => r.DocumentLocalCentBalance == request.DocumentLocalCentBalance, request.DocumentLocalCentBalance != null);
            ac_c.WhereIf(r => r.DocumentLocalDiscountAmount == request.DocumentLocalDiscountAmount, request.DocumentLocalDiscountAmount != null);
            // Notes, remarks, references and addresses are compared as whole values with no
            // partial or wildcard match. A request value must therefore equal the stored text to
            // return the row.
            ac_c.WhereIf(r => r.DocumentNote == request.DocumentNote, request.DocumentNote != null);


            ac_c.WhereIf(r => r.DocumentYourReference == request.DocumentYourReference, request.DocumentYourReference != null);
            ac_c.WhereIf(r => r.EditBy == request.EditBy, request.EditBy != null);
            if (request.EditDateFrom.HasValue || request.EditDateTo.HasValue)
                ac_c.WhereIf(r => r.EditDate >= request.EditDateFrom && r.EditDate <= request.EditDateTo, request.EditDateFrom.HasValue && request.EditDateTo.HasValue);

            ac_c.WhereIf(r => r.ExportDeclarationNumber == request.ExportDeclarationNumber, request.ExportDeclarationNumber != null);

            ac_c.WhereIf(r => r.ExtraRemark1 == request.ExtraRemark1, request.ExtraRemark1 != null);
            ac_c.WhereIf(r => r.ExtraRemark2 == request.ExtraRemark2, request.ExtraRemark2 != null);
            ac_c.WhereIf(r => r.ExtraRemark3 == request.ExtraRemark3, request.ExtraRemark3 != null);
            ac_c.WhereIf(r => r.ExtraRemark4 == request.ExtraRemark4, request.ExtraRemark4 != null);

            // These flags are matched exactly like the other fields. Leaving one null includes
            // rows with any value for it, while sending it restricts the result to that single
            // value.
            ac_c.WhereIf(r => r.IsEnableGST == request.IsEnableGST, request.IsEnableGST != null);
            ac_c.WhereIf(r => r.IsEnableSLT == request.IsEnableSLT, request.IsEnableSLT != null);
            ac_c.WhereIf(r => r.IsEnableSVT == request.IsEnableSVT, request.IsEnableSVT != null);
            ac_c.WhereIf(r => r.IsRoundCent == request.IsRoundCent, request.IsRoundCent != null);
            ac_c.WhereIf(r => r.IsDepositTransaction == request.IsDepositTransaction, request.IsDepositTransaction != null);

            // A date range like the others: it takes effect only when both ends are given, and
            // rows with no LSTExemptionDate fall outside it.
            if (request.LSTExemptionDateFrom.HasValue || request.LSTExemptionDateTo.HasValue)
                ac_c.WhereIf(r => r.LSTExemptionDate >= request.LSTExemptionDateFrom && r.LSTExemptionDate <= request.LSTExemptionDateTo, request.LSTExemptionDateFrom.HasValue && request.LSTExemptionDateTo.HasValue);

            ac_c.WhereIf(r => r.ReCalculate == request.ReCalculate, request.ReCalculate != null);
            ac_c.WhereIf(r => r.ReCalculateIncludeDate == request.ReCalculateIncludeDate, request.ReCalculateIncludeDate != null);

            ac_c.WhereIf(r => r.RefDocumentNo == request.RefDocumentNo, request.RefDocumentNo != null);

            ac_c.WhereIf(r => r.ShipToAddress1 == request.ShipToAddress1, request.ShipToAddress1 != null);
            ac_c.WhereIf(r => r.ShipToAddress2 == request.ShipToAddress2, request.ShipToAddress2 != null);
            ac_c.WhereIf(r => r.ShipToAddress3 == request.ShipToAddress3, request.ShipToAddress3 != null);
            ac_c.WhereIf(r => r.ShipToAddress4 == request.ShipToAddress4, request.ShipToAddress4 != null);
            ac_c.WhereIf(r => r.ShipToAttention == request.ShipToAttention, request.ShipToAttention != null);
            ac_c.WhereIf(r => r.ShipToContact1 == request.ShipToContact1, request.ShipToContact1 != null);
            ac_c.WhereIf(r => r.ShipToContact2 == request.ShipToContact2, request.ShipToContact2 != null);

            ac_c.WhereIf(r => r.ShipToFax == request.ShipToFax, request.ShipToFax != null);
            ac_c.WhereIf(r => r.ShipToPhone1 == request.ShipToPhone1, request.ShipToPhone1 != null);
            ac_c.WhereIf(r => r.ShipToPhone2 == request.ShipToPhone2, request.ShipToPhone2 != null);
            ac_c.WhereIf(r => r.ShipToRemark == request.ShipToRemark, request.ShipToRemark != null);
            ac_c.WhereIf(r => r.ShipToShipVia == request.ShipToShipVia, request.ShipToShipVia != null);

            ac_c.WhereIf(r => r.ShowCusItemCode == request.ShowCusItemCode, request.ShowCusItemCode != null);
            ac_c.WhereIf(r => r.ShowCusItemDescription == request.ShowCusItemDescription, request.ShowCusItemDescription != null);

            ac_c.WhereIf(r => r.StatusFlag == request.StatusFlag, request.StatusFlag != null);

            ac_c.WhereIf(r => r.SSTExemptionCertNumber == request.SSTExemptionCertNumber, request.SSTExemptionCertNumber != null);

            ac_c.WhereIf(r => r.Stamp == request.Stamp, request.Stamp != null);

            // With a page number only one page of headers is read, and each header's details are
            // fetched in a separate query ordered by ItemNo.
            if (request.Page.HasValue)
            {
                // Example: Page 2 gives offset 20 and a limit of 20.
                var pageResults = Db.Select(ac_c.Limit(PageCount * (request.Page.GetValueOrDefault(1) - 1), PageCount));
                // Each header on the page runs its own detail query, so a page of N headers makes
                // N + 1 database round trips. The ordering by ItemNo is applied in memory after
                // the detail rows are read.
                pageResults.ForEach(x =>
                {
                    // Each result pairs one header with its lines. A header without lines gets an
                    // empty list, because Select returns an empty list when no row matches.
                    res.Add(new CustomerSalesOrderSimple_GST_SGP_Currency
                    {
                        DocumentHeader = x,
                        DocumentDetails = Db.Select<AcCusSalesOrderDSimple_GST_SGP_Currency>(o => o.AcCusSalesOrderMID == x.AcCusSalesOrderMID).OrderBy(p => p.ItemNo).ToList()
                    });
                });
            }
            else
            {
                // Without a page number every matching header is returned, and the details for all
                // of them come from one query filtered on the header IDs.
                List<AcCusSalesOrderMSimple_GST_SGP_Currency> orders = Db.Select<AcCusSalesOrderMSimple_GST_SGP_Currency>(ac_c);

                // Contains on the ID list becomes an IN condition over the header IDs. The IDs
                // come from the headers already read, so the details fetched belong to exactly the
                // orders being returned.
                var orderDetails = Db.Select(Db.From<AcCusSalesOrderDSimple_GST_SGP_Currency>()
                      .Where(d => orders.Select(o => o.AcCusSalesOrderMID).Contains(d.AcCusSalesOrderMID)));

                // Grouped by header ID. A header with no detail rows gets an empty list from the
                // lookup, not null.
                var orderDetailsLookup = orderDetails.ToLookup(o => o.AcCusSalesOrderMID);

                // ConvertAll keeps the header order and yields one result per header. The details
                // come from the in-memory lookup, so no further queries run here. Unlike the paged
                // branch, these lines are not sorted by ItemNo and keep the order in which the
                // detail query returned them.
                res = orders.ConvertAll(o =>
                {
                    return new CustomerSalesOrderSimple_GST_SGP_Currency
                    {
                        DocumentHeader = o,
                        DocumentDetails = orderDetailsLookup[o.AcCusSalesOrderMID].ToList(),
                    };
                });
            }
            // Both branches end here, and res holds one entry per matching header, in the order
            // the header query returned them.
            return new CustomerSalesOrdersSimple_GST_SGP_Currency_Response { CustomerSalesOrders = res };

        }

    }
}
