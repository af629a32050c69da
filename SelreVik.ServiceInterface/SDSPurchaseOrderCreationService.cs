/*
 * Receives an SDS purchase order, lands it in the AcSDSPurchaseOrderM/AcSDSPurchaseOrderD master
 * tables, then runs a stored procedure that turns it into a Customer Sales Order. Post runs the
 * steps in order and stops with an HTTP error at the first failure. It validates the request,
 * resolves a single SDS-enabled company from the item model codes, then the SO document prefix,
 * then the customer and duplicate checks and the date parse. The header and detail rows are saved
 * in one transaction, and the procedure is called only after that commit. The header's
 * ProcessStatus, error fields and Stamp are then updated to record how the conversion went.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// SDS PO creation - MASTER-ONLY LAYER.
    ///
    /// Receives a Purchase Order from SDS and lands it in the master tables
    /// AcSDSPurchaseOrderM / AcSDSPurchaseOrderD. Then calls the Customer Sales Order SP
    /// to create the corresponding Customer Sales Order.
    ///
    /// Tax code is passed through verbatim to the detail records.
    /// </summary>
    [Authenticate]
    public class SDSPurchaseOrderCreationService : Service
    {
        // ===================================================================
        // ERROR CODES
        // ===================================================================

        private const string ERR_INVALID_REQUEST = "P0001";
        /// <summary>
        /// ERR_SITE_NOT_FOUND is shared by three checks: company resolution, SO document resolution
        /// and the customer lookup.
        /// </summary>
        private const string ERR_SITE_NOT_FOUND  = "P0002";
        private const string ERR_DUPLICATE_PO    = "P0003";
        private const string ERR_INVALID_DATE    = "P0004";
        private const string ERR_CONVERT_FAILED  = "P0005";
        private const string ERR_SAVE_FAILED     = "P0006";

        // Username stamped on received records.
        private const string CREATE_BY = "WEB API";

        // The Sales Order document type on AcDocumentAs.
        // SDS does not transmit a document code, so PO->SO uses this AcDocumentDID.
        private const string SO_DOCUMENT_DID = "2020";

        /// <summary>
        /// Wraps the built response in an HttpResult so the caller gets the error body with a
        /// non-200 status; 400 unless a status is passed.
        /// </summary>
        private static object Failed(SDSPurchaseOrderCreationResponse response, HttpStatusCode statusCode = HttpStatusCode.BadRequest)
        {
            return new HttpResult(response, statusCode);
        }

        // ===================================================================
        // ENTRY POINT
        // ===================================================================

        public object Post(SDSPurchaseOrderCreation request)
        {
            // Gives every command on this connection 600 seconds, including the stored procedure
            // call at the end, which can run long.
            Db.SetCommandTimeout(600);
            var builder = new SDSPurchaseOrderCreationResponse_Builder();

            // 0) Hard requireds (schema-aligned)
            var requestValidationError = ValidateRequest(request);
            // ValidateRequest returns null when all required fields are present, otherwise the
            // message for the first missing one.
            if (!string.IsNullOrEmpty(requestValidationError))
                return Failed(builder.SetFailed(ERR_INVALID_REQUEST, requestValidationError).Build(),
                              HttpStatusCode.BadRequest);

            // 1) Resolve company from items - the target company is the one that owns
            //    the items' models.
            var itemModelCodes = request.items
                .Where(i => !string.IsNullOrEmpty(i.modelCode))
                .Select(i => i.modelCode)
                .Distinct()
                .ToList();

            // Validation has already rejected any item with an empty modelCode, so itemModelCodes
            // holds at least one code here. A company counts only if it stocks one of the models
            // and has IsEnableSDSIntegration = 'Y'.
            var resolvedCompanies = Db.SqlColumn<string>(@"SELECT DISTINCT sc.AcCompanyID
                  FROM AcStockCompany sc
                  JOIN AcQuavilorSDSParam p ON p.AcCompanyID = sc.AcCompanyID
                                          AND p.IsEnableSDSIntegration = 'Y'
                  WHERE sc.AcStockID IN (@models)", new { models = itemModelCodes });

            // Exactly one company must match; both zero and several are rejected with P0002 before
            // anything is written.
            if (resolvedCompanies.Count == 0)
                return Failed(builder.SetFailed(ERR_SITE_NOT_FOUND,
                                                "Could not resolve an SDS-enabled Company for the supplied modelCode(s).").Build(),
                              HttpStatusCode.BadRequest);
            if (resolvedCompanies.Count > 1)
                return Failed(builder.SetFailed(ERR_SITE_NOT_FOUND,
                                                "The supplied modelCode(s) span multiple SDS-enabled Companies; cannot determine the target Company.").Build(),
                              HttpStatusCode.BadRequest);

            // The count checks above guarantee exactly one element.
            var acCompanyID = resolvedCompanies[0];

            // Resolve the Sales Order document for this company (AcDocumentDID + prefix).
            // SDS does not transmit a document code, so the SO document is resolved here and
            // passed to the SP.
            if (!TryResolveSalesOrderDocument(acCompanyID, out var acDocumentDID, out var prefix))
                return Failed(builder.SetFailed(ERR_SITE_NOT_FOUND,
                                                "No Customer Sales Order document definition is configured for Company " + acCompanyID + ".").Build(),
                              HttpStatusCode.BadRequest);

            // 2) siteCode identifies the Customer through AcCustomer.BillingFax1.
            var siteCode = request.siteCode;
            // Only checks that a customer with this BillingFax1 exists; the raw siteCode is what
            // later goes to the stored procedure.
            var isValidCustomer = Db.Exists<AcCustomer>(x => x.BillingFax1 == siteCode);
            if (!isValidCustomer)
                return Failed(builder.SetFailed(ERR_SITE_NOT_FOUND,
                                                $"siteCode (Customer) {siteCode} not found.").Build(),
                              HttpStatusCode.BadRequest);

            // 3) Idempotency
            var existing = Db.Single<AcSDSPurchaseOrderM>(x => x.PONumber == request.poNumber);
            // Matches on PONumber alone. A header saved earlier stays even when its conversion
            // failed, so resending that PO returns P0003 rather than retrying.
            if (existing != null)
                return Failed(builder.SetFailed(ERR_DUPLICATE_PO,
                                                $"PO {request.poNumber} has already been received.").Build(),
                              HttpStatusCode.BadRequest);

            // 4) Parse date
            if (!TryParseOrderDate(request.orderDate, out var parsedOrderDate))
                return Failed(builder.SetFailed(ERR_INVALID_DATE,
                                                $"orderDate '{request.orderDate}' is not a valid yyyymmddhh24miss value.").Build(),
                              HttpStatusCode.BadRequest);

            // 5) Pre-construct the master entities in .NET
            var acSDSPurchaseOrderMID = System.Guid.NewGuid().ToString();

            // Header and details get the same newly generated GUID, which links each detail row to
            // the header.
            var header = ConstructHeader(request, acSDSPurchaseOrderMID, acCompanyID, parsedOrderDate);
            var details = ConstructDetails(request, acSDSPurchaseOrderMID);

            // 6) Save master records only in one transaction.
            var tx = Db.OpenTransaction();
            // Header and details commit together or not at all; nothing is written if any Save
            // throws.
            try
            {
                Db.Save(header);
                foreach (var d in details)
                    Db.Save(d);

                tx.Commit();
            }
            catch (Exception ex)
            {
                // After the rollback the request ends with 500 and the exception text, and the
                // conversion step never runs.
                tx.Rollback();
                return Failed(builder.SetFailed(ERR_SAVE_FAILED,
                                                $"Failed to save PO {request.poNumber}: {ex.Message}").Build(),
                              HttpStatusCode.InternalServerError);
            }

            // 7) Call SP to convert AcSDSPurchaseOrder to AcCusSalesOrder.
            try
            {
                // Runs only after the commit above, so the master rows are already saved before
                // the procedure is called. The sales order ID it returns is not used here.
                ConvertToCustomerSalesOrder(
                    request.poNumber,
                    acCompanyID,
                    siteCode,
                    acDocumentDID,
                    prefix ?? string.Empty);

                // Swallows its own errors, so a failed status update cannot turn a successful
                // conversion into an error response.
                MarkHeaderAccepted(header);

                // The only path that returns the default success status.
                return builder.SetSuccess("Order Created").Build();
            }
            catch (Exception ex)
            {
                // The header and details stay saved; only the header's error code and message are
                // updated, and ProcessStatus is set back to "I".
                MarkHeaderFailed(header, ERR_CONVERT_FAILED, ex.Message);

                return Failed(builder.SetFailed(ERR_CONVERT_FAILED,
                                                $"PO {request.poNumber} saved but could not be converted to a Sales Order: {ex.Message}").Build(),
                              HttpStatusCode.InternalServerError);
            }
        }

        // ===================================================================
        // VALIDATION
        // ===================================================================

        private string ValidateRequest(SDSPurchaseOrderCreation request)
        {
            // Checks run in this order and only the first failing message is returned.
            if (request == null) return "Empty request.";
            if (string.IsNullOrEmpty(request.poNumber)) return "poNumber is required.";
            if (string.IsNullOrEmpty(request.siteCode)) return "siteCode is required.";
            if (string.IsNullOrEmpty(request.orderDate)) return "orderDate is required.";
            if (request.items == null || request.items.Count == 0) return "items is required.";

            // Item numbers in messages are 1-based in request order, the same numbering
            // ConstructDetails uses for ItemNo.
            int idx = 1;
            foreach (var item in request.items)
            {
                if (string.IsNullOrEmpty(item.modelCode))
                    return $"modelCode is required (item {idx}).";
                if (!item.orderQuantity.HasValue)
                    return $"orderQuantity is required (item {idx}).";
                if (!item.price.HasValue)
                    return $"price is required (item {idx}).";
                if (string.IsNullOrEmpty(item.taxcode))
                    return $"taxcode is required (item {idx}).";
                idx++;
            }

            return null;
        }

        /// <summary>
        /// Tries the exact 14-digit form first, then the 8-digit date-only form, which gives
        /// midnight, then a general parse.
        /// </summary>
        private bool TryParseOrderDate(string orderDate, out DateTime result)
        {
            if (DateTime.TryParseExact(orderDate,
                                       "yyyyMMddHHmmss",
                                       CultureInfo.InvariantCulture,
                                       DateTimeStyles.None,
                                       out result))
                return true;

            if (DateTime.TryParseExact(orderDate,
                                       "yyyyMMdd",
                                       CultureInfo.InvariantCulture,
                                       DateTimeStyles.None,
                                       out result))
                return true;

            // This last attempt uses the server's current culture, so other date text may also be
            // accepted.
            return DateTime.TryParse(orderDate, out result);
        }

        // ===================================================================
        // CONSTRUCTION: request -> master entities
        // ===================================================================

        private AcSDSPurchaseOrderM ConstructHeader(
            SDSPurchaseOrderCreation request,
            string acSDSPurchaseOrderMID,
            string acCompanyID,
            DateTime parsedOrderDate)
        {
            // Every new header starts with ProcessStatus "I", no error fields and Stamp 0. The
            // received, create and edit times are read separately from DateTime.Now.
            return new AcSDSPurchaseOrderM
            {
                AcSDSPurchaseOrderMID = acSDSPurchaseOrderMID,
                PONumber = request.poNumber,
                SiteCode = request.siteCode,
                OrderDate = parsedOrderDate,
                OrderDateString = request.orderDate,
                DeliveryMode = request.deliveryMode,
                PaymentMethod = request.paymentMethod,
                Comment = request.comment,
                AcCompanyID = acCompanyID,
                ProcessStatus = "I",
                ErrorCode = null,
                ErrorMessage = null,
                ReceivedDate = DateTime.Now,
                CreateBy = CREATE_BY,
                CreateDate = DateTime.Now,
                EditBy = CREATE_BY,
                EditDate = DateTime.Now,
                Stamp = 0
            };
        }

        /// <summary>
        /// Builds one detail row per request item in request order; ItemNo counts from 1.
        /// </summary>
        private List<AcSDSPurchaseOrderD> ConstructDetails(SDSPurchaseOrderCreation request, string acSDSPurchaseOrderMID)
        {
            var result = new List<AcSDSPurchaseOrderD>();
            int itemNo = 1;

            foreach (var item in request.items)
            {
                // Quantity and price are never null after validation, so their fallbacks do not
                // apply; discount defaults to 0.
                var orderQty = item.orderQuantity ?? 0m;
                var price = item.price ?? 0m;
                var discount = item.discount ?? 0m;
                // When SDS omits derived amounts they are computed. For example, price 100,
                // discount 10 and quantity 3 give a discounted price of 90 and a total of 270.
                // Amounts that are supplied are stored as sent, without checking them.
                var discountedPrice = item.discountedPrice ?? (price - discount);
                var totalPrice = item.totalPrice ?? (discountedPrice * orderQty);

                result.Add(new AcSDSPurchaseOrderD
                {
                    AcSDSPurchaseOrderDID = System.Guid.NewGuid().ToString(),
                    AcSDSPurchaseOrderMID = acSDSPurchaseOrderMID,
                    ItemNo = itemNo,
                    BundleCode = item.bundleCode,
                    ModelCode = item.modelCode,
                    OrderQuantity = orderQty,
                    Price = price,
                    Discount = discount,
                    DiscountedPrice = discountedPrice,
                    TotalPrice = totalPrice,
                    TaxCode = item.taxcode,
                    CreateBy = CREATE_BY,
                    CreateDate = DateTime.Now,
                    EditBy = CREATE_BY,
                    EditDate = DateTime.Now,
                    Stamp = 0
                });

                itemNo++;
            }

            return result;
        }

        // ===================================================================
        // DOCUMENT RESOLUTION
        // ===================================================================

        /// <summary>
        /// Resolves the Sales Order document for a company: the SO document type
        /// (AcDocumentDID = '2020') and its prefix from AcDocumentAs.
        /// </summary>
        private bool TryResolveSalesOrderDocument(string acCompanyID, out string acDocumentDID, out string prefix)
        {
            acDocumentDID = SO_DOCUMENT_DID;
            // When several AcDocumentAs rows exist for the company and SO type, the one with the
            // lowest AcDocumentAsID supplies the prefix.
            prefix = Db.Scalar<string>(@"SELECT TOP 1 Prefix
                  FROM AcDocumentAs
                  WHERE AcCompanyID = @company
                    AND AcDocumentDID = @docDID
                  ORDER BY AcDocumentAsID", new { company = acCompanyID, docDID = SO_DOCUMENT_DID });

            // A missing row and a NULL Prefix both give null, so either case counts as "no SO
            // document configured".
            return prefix != null;
        }

        // ===================================================================
        // CONVERSION: AcSDSPurchaseOrder -> Customer Sales Order (SP)
        // ===================================================================

        private string ConvertToCustomerSalesOrder(
            string poNumber,
            string acCompanyID,
            string siteCode,
            string acDocumentDID,
            string prefix)
        {
            // The procedure is run as a text EXEC with named parameters; the last one is an output
            // parameter that receives the new sales order ID.
            var cmd = Db.CreateCommand();
            cmd.CommandText = "EXEC dbo.pfSDSPurchaseOrderConvertToCusSalesOrder @PONumber, @AcCompanyID, @SiteCode, @AcDocumentDID, @Prefix, @AcCusSalesOrderMID OUTPUT";
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.Add(Db.CreateParam("PONumber", poNumber));
            cmd.Parameters.Add(Db.CreateParam("AcCompanyID", acCompanyID));
            cmd.Parameters.Add(Db.CreateParam("SiteCode", siteCode));
            cmd.Parameters.Add(Db.CreateParam("AcDocumentDID", acDocumentDID));
            cmd.Parameters.Add(Db.CreateParam("Prefix", prefix));

            // Declared as a string of size 40 with no input value.
            var outputParam = Db.CreateParam("AcCusSalesOrderMID", null, dbType: DbType.String);
            outputParam.Size = 40;
            outputParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(outputParam);

            // Any error raised by the procedure surfaces here as an exception, which Post catches
            // and reports as P0005.
            cmd.ExecNonQuery();

            // A NULL output gives null instead of the text of DBNull.
            return outputParam.Value == null || outputParam.Value == DBNull.Value
                   ? null
                   : outputParam.Value.ToString();
        }

        // ===================================================================
        // HEADER STATUS HELPERS
        // ===================================================================

        private void MarkHeaderAccepted(AcSDSPurchaseOrderM header)
        {
            // Best-effort: must never throw out of the conversion-success path.
            try
            {
            // Changes the header object held by Post and then saves it again by its key, so the
            // row that was just committed is updated.
            header.ProcessStatus = "A";
            header.ErrorCode = null;
            header.ErrorMessage = null;
            header.EditBy = CREATE_BY;
            header.EditDate = DateTime.Now;
            // Stamp goes up by one each time the status changes: 0 at insert, 1 after this or
            // after the failure update.
            header.Stamp = header.Stamp + 1;
            Db.Save(header);
                }
            catch
            {
                // Swallow - the conversion itself succeeded.
            }
        }

        /// <summary>
        /// Keeps the row at ProcessStatus "I" while recording why the conversion failed.
        /// </summary>
        private void MarkHeaderFailed(AcSDSPurchaseOrderM header, string errorCode, string errorMessage)
        {
            // Best-effort: called from the conversion-FAILURE path. A throw here would mask
            // the original error and surface a confusing secondary failure, so suppress.
            try
            {
            header.ProcessStatus = "I";
            header.ErrorCode = errorCode;
            // Keeps only the first 500 characters; a 650-character message is stored cut to 500,
            // and a null message stays null.
            header.ErrorMessage = errorMessage?.Length > 500 ? errorMessage.Substring(0, 500) : errorMessage;
            header.EditBy = CREATE_BY;
            header.EditDate = DateTime.Now;
            header.Stamp = header.Stamp + 1;
            // Like the success path, this saves the same header row again by its key.
            Db.Save(header);
                }
            catch
            {
                // Swallow - preserve the original error.
            }
        }
    }
}
