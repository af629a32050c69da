/*
 * Answers read-only rental-stock and contract lookups against AcStockCompany with parameterised
 * SQL. RentalRow and RentalStockMapper share one column list for the single-stock and
 * contract-stock endpoints and turn each row into a RentalStockDto. The machines endpoint selects
 * the meter-reading stocks of an agreement. For each machine it then runs three more queries: the
 * active prices split into mono and colour, a count of distinct agreements that sets the shared
 * flag, and the customer's first billing address line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceInterface.Engines;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface
{
    /// <summary>Row shape for the AcStockCompany rental-stock queries.</summary>
    internal class RentalRow
    {
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public string AcCustomerID { get; set; }
        public string MRModel { get; set; }
        /// <summary>
        /// The numeric fields are non-nullable; the ISNULL defaults in SelectColumns keep null
        /// columns from reaching them.
        /// </summary>
        public decimal MRRentalFees { get; set; }
        public decimal StockPrice1 { get; set; }
        public int MRBillingDay { get; set; }
        public string MRAgreement { get; set; }
        public string StockExtraRemark1 { get; set; }
    }

    internal static class RentalStockMapper
    {
        /// <summary>
        /// Null model, agreement and remark become '', fees and price become 0, and billing day
        /// becomes 1. The three id columns are not wrapped and may come back null.
        /// </summary>
        public const string SelectColumns =
            "AcStockID, AcStockUOMID, AcCustomerID, " +
            "ISNULL(MRModel,'') AS MRModel, ISNULL(MRRentalFees,0) AS MRRentalFees, " +
            "ISNULL(StockPrice1,0) AS StockPrice1, ISNULL(MRBillingDay,1) AS MRBillingDay, " +
            "ISNULL(MRAgreement,'') AS MRAgreement, ISNULL(StockExtraRemark1,'') AS StockExtraRemark1";

        /// <summary>
        /// contractNo and agreement both take MRAgreement.
        /// </summary>
        public static RentalStockDto Map(RentalRow r) => new RentalStockDto
        {
            rentalStockId = r.AcStockID,
            stockUomId = r.AcStockUOMID,
            customerId = r.AcCustomerID,
            contractNo = r.MRAgreement,
            machineModel = r.MRModel,
            rentalFees = r.MRRentalFees,
            unitPrice = r.StockPrice1,
            billingDay = r.MRBillingDay,
            agreement = r.MRAgreement,
            remark1 = Remark1Serializer.Deserialize(r.StockExtraRemark1)
        };
    }

    [Authenticate]
    public class RentalStocksService : Service
    {
        // ------------------------------------------------------------------
        // GET /api/rental-stocks/{id}  (or /api/rental-stock?id=...)
        // → one stock row from AcStockCompany, found by AcStockID
        // ------------------------------------------------------------------
        [RequiredPermission("RentalStock-Transaction.GET")]
        public ApiResponse<RentalStockDto> Get(GetRentalStock request)
        {
            // A blank or whitespace id is rejected before any query; ids containing '/' must use
            // the query-string route.
            if (string.IsNullOrWhiteSpace(request.Id))
                return ApiResponseFactory.ValidationError<RentalStockDto>(
                    "Stock id is required — /api/rental-stocks/{id}, or /api/rental-stock?id=... " +
                    "when the id contains '/'.");

            // TOP 1 with no ORDER BY returns one arbitrary row when AcStockID is duplicated.
            var row = Db.Single<RentalRow>(
                "SELECT TOP 1 " + RentalStockMapper.SelectColumns +
                " FROM AcStockCompany WHERE AcStockID = @id",
                new { id = request.Id });

            if (row == null)
                return ApiResponseFactory.NotFound<RentalStockDto>("Rental stock '" + request.Id + "' not found.");

            return ApiResponseFactory.Success(RentalStockMapper.Map(row), "OK");
        }
    }

    [Authenticate]
    public class ContractsService : Service
    {
        // ------------------------------------------------------------------
        // GET /api/contracts/{no}/rental-stocks
        // → contract → machine/stock lookup (many stocks per contract)
        // ------------------------------------------------------------------
        [RequiredPermission("RentalStock-Transaction.GET")]
        public ApiResponse<RentalStockListResponse> Get(GetContractRentalStocks request)
        {
            // A blank or whitespace contract number is rejected before any query.
            if (string.IsNullOrWhiteSpace(request.No))
                return ApiResponseFactory.ValidationError<RentalStockListResponse>(
                    "Contract number is required — /api/contracts/{no}/rental-stocks, or /api/contract-" +
                    "rental-stocks?no=... when the number contains '/'.");

            // No TOP here, so every stock under the agreement is returned. No match gives an empty
            // list with totalRecords 0, not a 404.
            var rows = Db.Select<RentalRow>(
                "SELECT " + RentalStockMapper.SelectColumns +
                " FROM AcStockCompany WHERE MRAgreement = @no",
                new { no = request.No });

            var stocks = rows.Select(RentalStockMapper.Map).ToList();

            return ApiResponseFactory.Success(
                new RentalStockListResponse { rentalStocks = stocks, totalRecords = stocks.Count }, "OK");
        }

        /// <summary>Row shape for the contract-machines query; the trailing ids are used to fetch the pricing
        /// lines and the customer address.</summary>
        internal class MachineRow
        {
            /// <summary>
            /// tmsbNumber and AcStockID are both filled from the AcStockID column.
            /// </summary>
            public string tmsbNumber { get; set; }
            public string serialNo { get; set; }
            public string machineName { get; set; }
            public string contractNo { get; set; }
            /// <summary>
            /// Nullable because MRDateInstalled is selected without ISNULL.
            /// </summary>
            public DateTime? billingStartDate { get; set; }
            public string AcCompanyID { get; set; }
            public string AcStockID { get; set; }
            public string AcStockUOMID { get; set; }
            public string AcCustomerID { get; set; }
        }

        /// <summary>Pricing row from AcStockMeterReading.</summary>
        internal class RateRow
        {
            public string AcMRMeterTypeID { get; set; }
            public decimal Price { get; set; }
        }

        // ------------------------------------------------------------------
        // GET /api/contracts/{no}/machines
        // → contract → machine/stock lookup + colour/mono rate + shared flag
        // ------------------------------------------------------------------
        [RequiredPermission("Contract-Transaction.GET")]
        public ApiResponse<ContractMachineListResponse> Get(GetContractMachines request)
        {
            if (string.IsNullOrWhiteSpace(request.No))
                return ApiResponseFactory.ValidationError<ContractMachineListResponse>(
                    "Contract number is required — /api/contracts/{no}/machines, or /api/contract-machines?" +
                    "no=... when the number contains '/'.");

            // Only stocks flagged StockIsMeterReading = 'Y' count as machines, and machineName
            // falls back to StockDescription1 when MRModel is null.
            var rows = Db.Select<MachineRow>(
                "SELECT AcStockID AS tmsbNumber, ISNULL(StockBarcode,'') AS serialNo,\n" +
                "                         ISNULL(MRModel, StockDescription1) AS machineName, ISNULL(MRAgreement,'') AS contractNo,\n" +
                "                         MRDateInstalled AS billingStartDate, AcCompanyID, AcStockID, AcStockUOMID, AcCustomerID\n" +
                "                  FROM AcStockCompany\n" +
                "                  WHERE MRAgreement = @no AND StockIsMeterReading = 'Y'",
                new { no = request.No });

            var machines = new List<ContractMachineDto>();

            foreach (var r in rows)
            {
                // Mono/colour rate from the active pricing lines of this stock/uom, classified by the meter-type id.
                decimal mono = 0m, colour = 0m;
                // Only active pricing lines for the same company, stock and UOM are read, and a
                // machine with none keeps both rates at 0.
                var rateRows = Db.Select<RateRow>(
                    "SELECT ISNULL(AcMRMeterTypeID,'') AS AcMRMeterTypeID, ISNULL(Price,0) AS Price\n" +
                    "                      FROM AcStockMeterReading\n" +
                    "                      WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u AND Active = 'Y'",
                    new { co = r.AcCompanyID, s = r.AcStockID, u = r.AcStockUOMID });
                foreach (var rate in rateRows)
                {
                    // Later rows overwrite earlier ones of the same kind. For example, "MONO" at
                    // 0.02 then "COLOUR" at 0.10 gives a mono rate of 0.02 and a colour rate of
                    // 0.10.
                    if (IsColour(rate.AcMRMeterTypeID)) colour = rate.Price; else mono = rate.Price;
                }

                // Shared when the stock appears under more than one agreement.
                var stockRows = Db.Scalar<int>(
                    "SELECT COUNT(DISTINCT ISNULL(MRAgreement,''))\n" +
                    "                      FROM AcStockCompany WHERE AcStockID = @t AND StockIsMeterReading = 'Y'",
                    new { t = r.tmsbNumber });

                // The address is null when no customer row matches.
                var address = Db.Scalar<string>(
                    "SELECT TOP 1 BillingAddress1 FROM AcCustomer WHERE AcCustomerID = @id",
                    new { id = r.AcCustomerID });

                machines.Add(new ContractMachineDto
                {
                    tmsbNumber = r.tmsbNumber,
                    serialNo = r.serialNo,
                    machineName = r.machineName,
                    contractNo = r.contractNo,
                    billingStartDate = r.billingStartDate,
                    monoRate = mono,
                    colourRate = colour,
                    isShared = stockRows > 1,
                    machineAddress = address
                });
            }

            return ApiResponseFactory.Success(
                new ContractMachineListResponse { machines = machines, totalRecords = machines.Count }, "OK");
        }


        /// <summary>Colour when the meter type text contains a colour marker ("COL", "CLR", "COLOR", "COLOUR");
        /// everything else mono.</summary>
        private static bool IsColour(string t)
        {
            // A null or empty meter type counts as mono.
            if (string.IsNullOrEmpty(t)) return false;
            // Upper-casing makes the match ignore case, so "Colour" and "clr" both match.
            t = t.ToUpperInvariant();
            return t.Contains("COL") || t.Contains("CLR") || t.Contains("COLOR") || t.Contains("COLOUR");
        }
    }
}
