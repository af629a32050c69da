/*
 * Gathers the inputs and arithmetic for billing a meter-read machine, plus the customer tax and
 * address data that goes with it. MachineResolver.Resolve finds the AcStockCompany row for a stock
 * id, optionally tied to a contract. Its company, stock and UOM ids then key GetMeterConfigs, so
 * Resolve must run first. MeterChargeCalculator turns one meter reading into copy and
 * minimum-charge figures. The engines keep no state between calls, and each query runs on the
 * IDbConnection passed in.
 */
using System;
using ServiceStack;
using ServiceStack.OrmLite;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Row read by MachineResolver.Resolve. The SQL substitutes defaults for NULL columns, so the
    /// numeric fields are always filled: billing day 1, rental fees 0 and calculation method 1.
    /// </summary>
    public class MachineContext
    {
        public string AcCompanyID { get; set; }
        public string AcStockID { get; set; }
        public string AcStockUOMID { get; set; }
        public string AcCustomerID { get; set; }
        public int MRBillingDay { get; set; }
        public decimal MRRentalFees { get; set; }
        public int MRCalculationMethod { get; set; }
        public string StockDescription1 { get; set; }
        public string StockNotes { get; set; }
        public string IsStockNotesAddToSales { get; set; }
    }

    /// <summary>
    /// One active meter type for a machine; any NULL numeric column comes back as 0 through ISNULL.
    /// </summary>
    public class MeterTypeConfig
    {
        public string AcMRMeterTypeID { get; set; }
        public int MRLastMeter { get; set; }
        public decimal MRSpoilePercent { get; set; }
        public int MRMinCopies { get; set; }
        public decimal MRMinCharge { get; set; }
        public int MRChargeDay { get; set; }
        public decimal Price { get; set; }
        public string Active { get; set; }
    }

    public class MachineResolver
    {
        // Resolves by stock id, optionally narrowed by contract
        public MachineContext Resolve(IDbConnection db, string tmsbNumber, string contractNo)
        {
            // Single gives null when no row matches, so check the result before calling
            // GetMeterConfigs. A null or empty contractNo becomes '', and the (@c = '' OR ...)
            // test then accepts any agreement; otherwise MRAgreement must equal it exactly. Only
            // rows flagged StockIsMeterReading = 'Y' qualify.
            return db.Single<MachineContext>(@"SELECT TOP 1 AcCompanyID, AcStockID, AcStockUOMID, AcCustomerID,
                         ISNULL(MRBillingDay, 1)        AS MRBillingDay,
                         ISNULL(MRRentalFees, 0)        AS MRRentalFees,
                         ISNULL(MRCalculationMethod, 1) AS MRCalculationMethod,
                         ISNULL(StockDescription1, '')  AS StockDescription1,
                         ISNULL(StockNotes, '')         AS StockNotes,
                         ISNULL(IsStockNotesAddToSales, 'N') AS IsStockNotesAddToSales
                  FROM AcStockCompany
                  WHERE AcStockID = @t
                    AND (@c = '' OR MRAgreement = @c)
                    AND StockIsMeterReading = 'Y'",
                new { t = tmsbNumber, c = contractNo ?? "" });
        }

        public List<MeterTypeConfig> GetMeterConfigs(IDbConnection db, MachineContext m)
        {
            // m must be non-null, and all three of its ids must match. Rows whose Active is NULL
            // fail the Active = 'Y' filter, so every returned row has Active 'Y'. An empty list
            // means the machine has no active meter type.
            return db.Select<MeterTypeConfig>(@"SELECT AcMRMeterTypeID,
                         ISNULL(MRLastMeter,0)     AS MRLastMeter,
                         ISNULL(MRSpoilePercent,0) AS MRSpoilePercent,
                         ISNULL(MRMinCopies,0)     AS MRMinCopies,
                         ISNULL(MRMinCharge,0)     AS MRMinCharge,
                         ISNULL(MRChargeDay,0)     AS MRChargeDay,
                         ISNULL(Price,0)           AS Price,
                         ISNULL(Active,'Y')        AS Active
                  FROM AcStockMeterReading
                  WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u
                    AND Active = 'Y'",
                new { co = m.AcCompanyID, s = m.AcStockID, u = m.AcStockUOMID });
        }
    }

    /// <summary>
    /// Output of MeterChargeCalculator.Compute. TotalCharge counts the copies left to bill after
    /// the spoil allowance and the prorated minimum; it is not a money amount.
    /// </summary>
    public class MeterChargeResult
    {
        public int Printed { get; set; }
        public int Spoile { get; set; }
        public int BalanceAfterSpoil { get; set; }
        public int MinCopiesCalc { get; set; }
        public int TotalCharge { get; set; }
        public decimal TotalMinCharge { get; set; }
    }

    public class MeterChargeCalculator
    {
        /// <summary>
        /// days is the whole-day difference between the two dates with time dropped, so equal dates
        /// give 0. When chargeDay is below 1, minCopies and minCharge are used as they are;
        /// otherwise both scale by days/chargeDay, with copies rounded half away from zero and the
        /// per-day charge rounded to 4 places before multiplying. Example: meters 1000 to 3500, 2%
        /// spoil, 1000 min copies, chargeDay 30, minCharge 150 and 15 days give printed 2500 and
        /// minCopiesCalc 500. Method 1 spoils 50, leaving balance 2450 and TotalCharge 1950; method
        /// 2 spoils 40, leaving 2460 and 1960. TotalMinCharge is 5.0000*15 = 75.
        /// </summary>
        public MeterChargeResult Compute(
            int lastMeter,
            int currentMeter,
            decimal spoilePercent,
            int minCopies,
            int chargeDay,
            decimal minCharge,
            int calculationMethod,
            DateTime periodFrom,
            DateTime periodTo)
        {
            // 1) Calculate no. of days
            int days = (int)(periodTo.Date - periodFrom.Date).TotalDays;

            // 2) Total printed copies
            int printed = currentMeter - lastMeter;

            // 3) Min copies calculated
            int minCopiesCalc = chargeDay < 1
                                ? minCopies
                                : (int)Math.Round((decimal)minCopies * days / chargeDay, 0, MidpointRounding.AwayFromZero);

            // 4) Spoile
            // Method 2 applies the spoil percentage to copies above the minimum
            int spoile = calculationMethod == 2
                         ? (int)Math.Round((decimal)(printed - minCopiesCalc) * spoilePercent / 100m, 0, MidpointRounding.AwayFromZero)
                         : (int)Math.Round((decimal)printed * spoilePercent / 100m, 0, MidpointRounding.AwayFromZero);

            // 5) Balance after spoil
            int balance = printed - spoile;

            // 6) Total charge
            int totalCharge = balance - minCopiesCalc;

            // 7) Total min charge
            decimal totalMinCharge = chargeDay < 1
                                     ? minCharge
                                     : Math.Round(minCharge / chargeDay, 4, MidpointRounding.AwayFromZero) * days;

            return new MeterChargeResult
            {
                Printed = printed,
                Spoile = spoile,
                BalanceAfterSpoil = balance,
                MinCopiesCalc = minCopiesCalc,
                TotalCharge = totalCharge,
                TotalMinCharge = totalMinCharge
            };
        }
    }

    /// <summary>
    /// Tax outcome for a customer; ItemTaxTypeId follows PriceInclusiveTax one to one.
    /// </summary>
    public class TaxResult
    {
        public string TaxCode;
        public bool PriceInclusiveTax;
        public string ItemTaxTypeId;
    }

    public class TaxDerivationEngine
    {
        /// <summary>
        /// The customer row supplies both the chargeable flag and the preferred tax code. The
        /// company setting is read only when the customer has no usable code.
        /// </summary>
        public TaxResult Derive(IDbConnection db, string customerId, string companyId)
        {
            // Chargeable flag read by customer ID
            var cust = db.Single<CustTaxRow>(
                "SELECT IsTaxChargeable, AcTaxIDSST FROM AcCustomer WHERE AcCustomerID = @id",
                new { id = customerId });

            // IsTaxChargeable='N' → price EXCLUDE tax, 06
            // Any other value (Y, null, missing row) → price INCLUDE tax, 02
            bool chargeable = !string.Equals(cust?.IsTaxChargeable, "N",
                StringComparison.OrdinalIgnoreCase);

            // A whitespace-only code counts as missing after Trim and falls through to the
            // company's AcTaxIDSupplySST. TaxCode can still end up null if the company value is
            // absent too.
            var tax = cust?.AcTaxIDSST?.Trim();
            if (string.IsNullOrEmpty(tax))
                tax = db.Scalar<string>(
                    "SELECT AcTaxIDSupplySST FROM AcCompanySystemSetting WHERE AcCompanyID = @co",
                    new { co = companyId })?.Trim();

            return new TaxResult
            {
                TaxCode            = tax,
                PriceInclusiveTax  = chargeable,
                ItemTaxTypeId      = chargeable ? "02" : "06"
            };
        }

        private class CustTaxRow
        {
            public string IsTaxChargeable { get; set; }
            public string AcTaxIDSST      { get; set; }
        }
    }

    /// <summary>
    /// Projection of the AcCustomer billing columns read by ResolveShipTo.
    /// </summary>
    public class HqAddress
    {
        public string AcCustomerName { get; set; }
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingAddress3 { get; set; }
        public string BillingAddress4 { get; set; }
        public string BillingPostalCode { get; set; }
    }

    /// <summary>
    /// Customer address reshaped into at most three lines. Blank source lines are dropped first, so
    /// AddressLine1 need not come from BillingAddress1.
    /// </summary>
    public class CustomerShipTo
    {
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string JoinedAddress { get; set; }
    }

    /// <summary>
    /// Address1-4 keep the raw column values, blanks included, while JoinedAddress skips blank
    /// lines.
    /// </summary>
    public class StockShipTo
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Phone1   { get; set; }
        public string Contact1 { get; set; }
        public string JoinedAddress { get; set; }
    }

    internal class StockShipRow
    {
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToAddress3 { get; set; }
        public string ShipToAddress4 { get; set; }
        public string ShipToPhone1   { get; set; }
        public string ShipToContact1 { get; set; }
    }

    public class AddressResolutionEngine
    {
        // Legacy wrapper — returns joined string for backward compatibility
        public string Resolve(IDbConnection db, string customerId)
        {
            // Null when the customer row is missing; otherwise the comma-joined non-blank billing
            // lines and postal code.
            var ship = ResolveShipTo(db, customerId);
            return ship?.JoinedAddress;
        }

        public StockShipTo ResolveStockShipTo(IDbConnection db, string companyId, string stockId, string uomId)
        {
            var sc = db.Single<StockShipRow>(
                @"SELECT ShipToAddress1, ShipToAddress2, ShipToAddress3, ShipToAddress4, ShipToPhone1, ShipToContact1
                  FROM AcStockCompany WHERE AcCompanyID = @co AND AcStockID = @s AND AcStockUOMID = @u",
                new { co = companyId, s = stockId, u = uomId });
            // Company, stock and UOM together pick the row. With no row, callers get null rather
            // than an empty StockShipTo.
            if (sc == null) return null;

            var parts = new[] { sc.ShipToAddress1, sc.ShipToAddress2, sc.ShipToAddress3, sc.ShipToAddress4 }
                        .Where(p => !string.IsNullOrWhiteSpace(p))
                        .ToList();

            return new StockShipTo
            {
                Address1     = sc.ShipToAddress1,
                Address2     = sc.ShipToAddress2,
                Address3     = sc.ShipToAddress3,
                Address4     = sc.ShipToAddress4,
                Phone1       = sc.ShipToPhone1,
                Contact1     = sc.ShipToContact1,
                JoinedAddress = string.Join(", ", parts)
            };
        }

        // Customer HQ address (BillingAddress1-4 + BillingPostalCode) is the single location used for billing
        public CustomerShipTo ResolveShipTo(IDbConnection db, string customerId)
        {
            var hq = db.Single<HqAddress>(
                @"SELECT AcCustomerName, BillingAddress1, BillingAddress2, BillingAddress3, BillingAddress4, BillingPostalCode
                  FROM AcCustomer WHERE AcCustomerID = @id",
                new { id = customerId });
            if (hq == null) return null;

            var parts = new[] { hq.BillingAddress1, hq.BillingAddress2, hq.BillingAddress3, hq.BillingAddress4, hq.BillingPostalCode }
                        .Where(p => !string.IsNullOrWhiteSpace(p))
                        .ToList();

            // Lines are filled from the compacted list. For example, with BillingAddress1 blank
            // and parts [a2, a3, a4, postal], AddressLine1 is a2, AddressLine2 is a3, and
            // AddressLine3 joins the rest as 'a4, postal'. With two parts or fewer, AddressLine3
            // is null, and each missing entry leaves its line null.
            return new CustomerShipTo
            {
                Name           = hq.AcCustomerName,
                AddressLine1   = parts.ElementAtOrDefault(0),
                AddressLine2   = parts.ElementAtOrDefault(1),
                AddressLine3   = parts.Count > 2 ? string.Join(", ", parts.Skip(2)) : null,
                JoinedAddress  = string.Join(", ", parts)
            };
        }
    }

    public class BillingPeriod
    {
        public DateTime From;
        public DateTime To;
    }
}
