using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceInterface.Engines;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.CustomerInvoice;
using SelreVik.ServiceModel.Types.MeterReading;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    /// <summary>
    /// Each call bills one rental-only machine for one month. The fee comes from the machine's
    /// stock company row and is charged on the company's rental charge item, so the machine itself
    /// is never a line on the invoice.
    /// </summary>
    [Authenticate]
    public class RentalInvoicesService : Service
    {
        private const string CusInvoiceDocumentDID = "2060";
        private const string ApiUser = "WEB API";

        private readonly TaxDerivationEngine _tax = new TaxDerivationEngine();
        private readonly AddressResolutionEngine _addr = new AddressResolutionEngine();
        private readonly SystemDocumentNumberResolver _docNum = new SystemDocumentNumberResolver();

        [RequiredPermission("RentalInvoice-Transaction.ADD")]
        public ApiResponse<CreateRentalInvoiceResponse> Post(CreateRentalInvoice request)
        {
            // Sets a 600-second timeout for the commands this request runs: the lookups, the
            // invoice save and the number update.
            Db.SetCommandTimeout(600);
            var now = DateTime.Now;

            var validator = new CreateRentalInvoice_Validator();
            var v = validator.Validate(request);
            if (!v.IsValid)
                return ApiResponseFactory.ValidationError<CreateRentalInvoiceResponse>("Validation failed.",
                    v.Errors.Select(x => new ApiErrorDetail { Field = x.PropertyName, Message = x.ErrorMessage, ErrorCode = x.ErrorCode }).ToList());

            // ---------------------------------------------------------
            // Derive the billing period (month) from the request:
            // documentDate = first day of the month.
            // ---------------------------------------------------------
            var accYear = DateTime.ParseExact(request.month, "yyyy-MM", CultureInfo.InvariantCulture);
            // ParseExact with "yyyy-MM" gives midnight on day 1. One month on, minus one day, is
            // the last day of that month whatever its length, 28 to 31.
            var accEndDate = accYear.AddMonths(1).AddDays(-1); // last day of the month

            // ---------------------------------------------------------
            // 1. Look up AcStockCompany for the rental stock under its contract:
            //    AcCompanyID, unit (UOM), customer, MRRentalFees (rental fee amount).
            // ---------------------------------------------------------
            var ctx = Db.Single<RentalStockCtx>(@"SELECT TOP 1 AcCompanyID, AcStockUOMID, AcCustomerID, ISNULL(MRRentalFees,0) AS MRRentalFees
                  FROM AcStockCompany
                  WHERE AcStockID = @s AND MRAgreement = @c",
                new { s = request.rentalStockId, c = request.contractNo });
            // Null means there is no row for this stock and contract pair.
            if (ctx == null)
                return ApiResponseFactory.NotFound<CreateRentalInvoiceResponse>(
                    "Rental stock '" + request.rentalStockId + "' under contract '" + request.contractNo + "' not found.");
            // ISNULL in the query turns a missing fee into 0, so a NULL fee, a zero fee and a
            // negative fee are all refused here.
            if (ctx.MRRentalFees <= 0)
                return ApiResponseFactory.ValidationError<CreateRentalInvoiceResponse>(
                    "Rental stock '" + request.rentalStockId + "' (contract '" + request.contractNo + "') has no rental fee configured (AcStockCompany.MRRentalFees) — "
                    + "set Rental Fees on the stock company record (ims20540, Meter Reading tab) before generating a rental invoice.",
                    new List<ApiErrorDetail> { new ApiErrorDetail { Field = "rentalStockId", ErrorCode = "NoRentalFee", Message = "Rental Fees is 0 — nothing to bill." } });

            // ---------------------------------------------------------
            // 1b. This endpoint bills the RENTAL FEE ONLY — for machines that have
            // NO meter types. A machine with meter types is billed by the meter
            // reading flow (copies + minimum charge + rental fees on one invoice).
            // Submitting it here as well would bill its rental fee twice in the
            // month, so refuse it.
            // ---------------------------------------------------------
            var meterTypeCount = Db.Scalar<int>(
                @"SELECT COUNT(*) FROM AcStockMeterReading
                  WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u AND Active = 'Y'",
                new { co = ctx.AcCompanyID, s = request.rentalStockId, u = ctx.AcStockUOMID });
            // Only meter types with Active = 'Y' count, so a machine whose meter types are all
            // inactive can be billed here.
            if (meterTypeCount > 0)
                return ApiResponseFactory.ValidationError<CreateRentalInvoiceResponse>(
                    string.Format("Machine '{0}' (contract '{1}') has {2} active meter type(s). ", request.rentalStockId, request.contractNo, meterTypeCount) +
                    "Its monthly billing — copies + minimum charge + rental fees on one invoice — is generated by " +
                    "POST /api/meter-readings (submit the meter reading). /api/rental-invoices is only for " +
                    "rental-only machines with no meter types.",
                    new List<ApiErrorDetail> { new ApiErrorDetail { Field = "rentalStockId", ErrorCode = "MeteredMachine", Message = "Metered machine — submit the meter reading instead; it bills copies + rental together." } });

            // Rental charge item + its UOM from AcCompanySystemSetting — a pseudo
            // item that carries the rental fee in place of the machine.
            string rentalStockId = "", rentalUomId = "";
            // Any failure while reading the setting clears the charge item, and the check below
            // turns that into an error.
            try
            {
                // With ?? "" and Trim, a missing settings row, a NULL column and a blank value all
                // end up empty.
                rentalStockId = (Db.Scalar<string>("SELECT AcStockIDMRRental FROM AcCompanySystemSetting WHERE AcCompanyID = @co", new { co = ctx.AcCompanyID }) ?? "").Trim();
                rentalUomId = (Db.Scalar<string>("SELECT AcStockUOMIDMRRental FROM AcCompanySystemSetting WHERE AcCompanyID = @co", new { co = ctx.AcCompanyID }) ?? "").Trim();
            }
            catch { rentalStockId = ""; }
            // The rental charge item is mandatory — refuse to generate without it
            // (set it in ims20490 → Meter Reading section).
            if (string.IsNullOrEmpty(rentalStockId))
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>(
                    "Rental charge stock is not configured for company '" + ctx.AcCompanyID + "' " +
                    "(AcCompanySystemSetting.AcStockIDMRRental — set it in ims20490 Company System Setting, Meter Reading section). " +
                    "It is required so the rental fee is billed on the rental charge item instead of deducting the machine from the stock balance.");

            // The customer-derived tax is still needed as the fallback for item tax type and tax
            // code, and for the response.
            var taxResult = _tax.Derive(Db, ctx.AcCustomerID, ctx.AcCompanyID);
            // Resolve the delivery/ship-to address for the machine.
            var shipTo = _addr.ResolveStockShipTo(Db, ctx.AcCompanyID, request.rentalStockId, ctx.AcStockUOMID);

            // The invoice's SST supply tax and ItemTaxType come from the rental
            // charge item's own SST tax group, so the invoice is priced as that item.
            var sstSupplyTaxCode = MeterStockTaxResolver.ResolveSstSupplyTaxCode(Db, ctx.AcCompanyID, rentalStockId, rentalUomId);
            // Item Tax Type is item-driven from the charge item's tax group; falls
            // back to the customer-group-derived type if unavailable.
            var chargeItemTaxType = MeterStockTaxResolver.ResolveItemTaxTypeId(Db, ctx.AcCompanyID, rentalStockId, rentalUomId);
            var itemTaxTypeId = !string.IsNullOrEmpty(chargeItemTaxType) ? chargeItemTaxType : taxResult.ItemTaxTypeId;

            // The invoice needs a location. A company with none is treated as a configuration
            // error, not a caller error.
            var acLocationId = Db.Scalar<string>("SELECT TOP 1 AcLocationID FROM AcLocation WHERE AcCompanyID = @co", new { co = ctx.AcCompanyID });
            if (string.IsNullOrEmpty(acLocationId))
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>("No location found for company '" + ctx.AcCompanyID + "'.");

            // Quantity is always 1, so the gross total equals the fee.
            var unitPrice = ctx.MRRentalFees;
            var discount = request.discount ?? 0m;
            // The discount is capped at the fee so the line total never drops below zero. For
            // example, fee 500 and discount 600 give discount 500 and total 0. A null discount
            // counts as 0.
            if (discount > unitPrice) discount = unitPrice;
            var totalPrice = unitPrice - discount;

            // The user is resolved before the number because the numbering resolver takes it.
            var user = GalsaRoUserResolver.Resolve(Db);
            if (string.IsNullOrEmpty(user))
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>(
                    "No GalsaRo user found in AcUser. Create a user (e.g. 'WEB API') in GalsaRo, or set appSetting 'MeterReadingApi.GalsaRoUserID' to an existing AcUserID.");

            // Requests for the same company's invoice numbers run one at a time from reading the
            // number until it has been advanced.
            var numberLock = "CusInvoiceNo:" + CusInvoiceDocumentDID + ":" + ctx.AcCompanyID;
            var lockResult = Db.Scalar<int>("DECLARE @res int; EXEC @res = sp_getapplock @Resource = @r, @LockMode = 'Exclusive', @LockOwner = 'Session'; SELECT @res", new { r = numberLock });
            if (lockResult < 0)
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>(
                    "Could not obtain a running invoice number for company '" + ctx.AcCompanyID + "'.");
            try
            {
            // Running invoice number for the document.
            var numbers = _docNum.Resolve(Db, CusInvoiceDocumentDID, ctx.AcCompanyID, user, accYear);
            // The number is only read at this point, not advanced. A null result or an empty
            // number stops here, before anything is written.
            if (numbers == null || string.IsNullOrEmpty(numbers.Number))
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>(
                    "Could not obtain a running invoice number for company '" + ctx.AcCompanyID + "'.");
            var acCusInvoiceMId = numbers.Number;

            // Tax stamped straight onto the invoice line, only when enabled.
            // Otherwise the rental-charge item's SST supply tax (sstSupplyTaxCode).
            var taxCode = MeterReadingApiSettings.ApplyCustomerTaxCode() ? taxResult.TaxCode : sstSupplyTaxCode;

            // ---------------------------------------------------------
            // 2. Assemble the invoice payload (amounts pre-computed)
            // ---------------------------------------------------------
            var detail = new AcCusInvoiceDSimple
            {
                AcCusInvoiceDID = Guid.NewGuid().ToString(),
                AcCusInvoiceMID = acCusInvoiceMId,
                ItemNo = 1,
                // The rental charge item leads the invoice (not the machine).
                AcStockID = rentalStockId,
                AcStockUOMID = rentalUomId,
                ItemUnitPrice = unitPrice,
                ItemQuantity = 1m,
                ItemGrossTotal = unitPrice,
                ItemDiscountAmount = discount,
                ItemTotalPrice = totalPrice,
                ItemRemark1 = string.IsNullOrEmpty(request.remark) ? "Rental fees" : request.remark,
                MatchIsActive = "N",
                MatchItemNo = 0,
                AcEInvoiceItemTaxTypeID = itemTaxTypeId,
                AcTaxID = taxCode,
                ItemIsGSTInclusive = null
            };

            // With a single line, net and final amounts both equal its total, and the cent balance
            // is 0. DocumentDate is day 1 of the billed month, the same date the number was
            // resolved for.
            var createReq = new CreateCustomerInvoiceSimple
            {
                CustomerInvoice = new CustomerInvoiceSimple
                {
                    DocumentHeader = new AcCusInvoiceMSimple
                    {
                        AcCusInvoiceMID = acCusInvoiceMId,
                        AcCustomerID = ctx.AcCustomerID,
                        AcLocationID = acLocationId,
                        DocumentDate = accYear,
                        DocumentNetAmount = totalPrice,
                        DocumentCentBalance = 0m,
                        DocumentFinalAmount = totalPrice,
                        EditDate = now,
                        ShipToAddress1 = shipTo?.Address1,
                        ShipToAddress2 = shipTo?.Address2,
                        ShipToAddress3 = shipTo?.Address3,
                        ShipToAddress4 = shipTo?.Address4,
                        ShipToPhone1 = shipTo?.Phone1,
                        ShipToContact1 = shipTo?.Contact1
                    },
                    DocumentDetails = new List<AcCusInvoiceDSimple> { detail }
                }
            };

            ApiResponse<CreateCustomerInvoiceSimpleResponse> invoiceRes;
            // The save goes through the customer invoice service in the same process, so that
            // service's own checks and persistence apply. The using block disposes it.
            using (var svc = ResolveService<CustomerInvoicesSimpleService>())
                invoiceRes = svc.Post(createReq);
            // The inner service's errors are passed through. When it supplies none, one generic
            // error carries its message.
            if (invoiceRes == null || !invoiceRes.Success)
                return ApiResponseFactory.ServerError<CreateRentalInvoiceResponse>("Rental invoice generation failed.",
                    invoiceRes?.Errors ?? new List<ApiErrorDetail> { new ApiErrorDetail { Field = "InvoiceGeneration", ErrorCode = "InvoiceGeneration", Message = invoiceRes?.Message ?? "Unknown error." } });

            // The invoice saved — only now advance the running number, so a failed
            // save never burns one.
            ReserveDocumentNumber(numbers.AcDocumentAsID, ctx.AcCompanyID, accYear);

            // Body echoes the values actually written to AcCusInvoiceD (read back)
            var written = InvoiceTaxReader.Read(Db, acCusInvoiceMId);

            // Each tax field prefers what was actually written to the line, and falls back to the
            // derived tax when the read-back is null or empty.
            var responseBody = new CreateRentalInvoiceResponse
            {
                invoiceId = acCusInvoiceMId,
                invoiceStatus = "Generated",
                deliveryAddress = shipTo?.JoinedAddress,
                taxCode = !string.IsNullOrEmpty(written?.AcTaxID) ? written.AcTaxID : taxResult.TaxCode,
                priceInclusiveTax = written != null ? string.Equals(written.ItemIsGSTInclusive, "Y", StringComparison.OrdinalIgnoreCase) : taxResult.PriceInclusiveTax,
                // Item tax type written on the invoice line; falls back to the
                // customer-group-derived type if unavailable.
                itemTaxTypeId = !string.IsNullOrEmpty(written?.AcEInvoiceItemTaxTypeID) ? written.AcEInvoiceItemTaxTypeID : taxResult.ItemTaxTypeId,
                // The billing period covered (first and last day of the month)
                billingPeriodFrom = accYear.ToString("yyyy-MM-dd"),
                billingPeriodTo = accEndDate.ToString("yyyy-MM-dd")
            };

            var resp = ApiResponseFactory.Success(responseBody, "Rental invoice generated.");
            // 201, because a new invoice document was created.
            resp.HttpStatusCode = 201;

            return resp;
            }
            finally
            {
                Db.ExecuteSql("EXEC sp_releaseapplock @Resource = @r, @LockOwner = 'Session'", new { r = numberLock });
            }
        }

        /// <summary>
        /// Advances the document's next number only after the invoice is saved.
        /// </summary>
        private void ReserveDocumentNumber(string acDocumentAsId, string companyId, DateTime documentDate)
        {
            // Uses the same document ID, company and date as the resolve call, so the counter
            // advanced is the one whose number was used. A null AcDocumentAsID is sent as an empty
            // string.
            using (var cmd = Db.CreateCommand())
            {
                cmd.CommandText = "EXEC dbo.pfSetSystemDocumentNextNumber @AcDocumentDID, @AcDocumentAsID, @AcCompanyID, @DocumentDate";
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Parameters.Add(Db.CreateParam("AcDocumentDID", CusInvoiceDocumentDID));
                cmd.Parameters.Add(Db.CreateParam("AcDocumentAsID", acDocumentAsId ?? ""));
                cmd.Parameters.Add(Db.CreateParam("AcCompanyID", companyId));
                cmd.Parameters.Add(Db.CreateParam("DocumentDate", documentDate));
                cmd.ExecNonQuery();
            }
        }

        // ------------------------------------------------------------------
        // Context row
        // ------------------------------------------------------------------
        private class RentalStockCtx
        {
            /// <summary>
            /// Filled by column name from the SELECT. MRRentalFees is never NULL because of ISNULL.
            /// </summary>
            public string AcCompanyID { get; set; }
            public string AcStockUOMID { get; set; }
            public string AcCustomerID { get; set; }
            public decimal MRRentalFees { get; set; }
        }
    }
}
