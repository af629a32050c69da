/*
 * Declares two plain data classes that give differently shaped views of one sales-order header
 * table. Both carry the OrmLite alias AcCusSalesOrderM, so reads and writes through either type
 * target that table, each touching only the columns its own properties name. The first adds
 * currency and a set of Local totals; the second adds a job ID, a GST flag and GST-inclusive and
 * GST-exclusive item totals. Neither class holds logic or computes any total; they only carry
 * values that callers set. ApiMember documents each property in the service metadata, and
 * PrimaryKey marks the order number as the row key.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Maps this type onto the AcCusSalesOrderM table instead of a table named after the class; the
    /// second class below uses the same alias, so a property added to either one needs a matching
    /// column in that table.
    /// </summary>
    [Alias("AcCusSalesOrderM")]
    public class AcCusSalesOrderMSimple_Currency
    {

        
        /// <summary>
        /// PrimaryKey makes the order number the column OrmLite uses to find a single row for
        /// by-key reads, updates and deletes.
        /// </summary>
        [ApiMember(Description = "Sales Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusSalesOrderMID { get; set; }

        
        /// <summary>
        /// IsRequired and DataType in ApiMember are descriptive metadata only; nothing in this
        /// class rejects a null customer ID or checks its length.
        /// </summary>
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        
        /// <summary>
        /// The fallback to the customer's salesman is not applied by this class; an unset value
        /// simply stays null.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired=false)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        
        /// <summary>
        /// DateTime is a value type, so a required date left out of input becomes DateTime.MinValue
        /// rather than null, and nothing here reports it as missing.
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        
        /// <summary>
        /// The delivery date is a separate value with the same default; nothing here checks it
        /// against the document date.
        /// </summary>
        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        
        /// <summary>
        /// An omitted decimal reads as 0, so a caller cannot tell an amount that was never sent
        /// from a real zero.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }
        
        /// <summary>
        /// Net amount, cent adjustment and final amount are stored as three independent values;
        /// nothing in this class keeps the final amount consistent with the other two.
        /// </summary>
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }


        
        /// <summary>
        /// The NVARCHAR lengths are documentation only; nothing here truncates or rejects a longer
        /// string.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired=false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired=false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        
        /// <summary>
        /// The four extra remarks are optional free-text slots with the same documented limit, and
        /// each stays null when not sent.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        
        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        
        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        
        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        
        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired=false)]
        [DataMember]
        public string DocumentYourReference { get; set; }




        
        /// <summary>
        /// The ship-to fields are all optional delivery details and stay null when not given.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Remark", IsRequired=false)]
        [DataMember]
        public string ShipToRemark { get; set; }


        
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Ship To: Ship Via", IsRequired=false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        
        /// <summary>
        /// Address 1 is documented as NVARCHAR(MAX) while the other address lines are
        /// NVARCHAR(100), so it is the only line without a stated length cap.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Ship To: Address 1", IsRequired=false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 2", IsRequired=false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 3", IsRequired=false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 4", IsRequired=false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Fax", IsRequired=false)]
        [DataMember]
        public string ShipToFax { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 1", IsRequired=false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 2", IsRequired=false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Attention", IsRequired=false)]
        [DataMember]
        public string ShipToAttention { get; set; }







        
        /// <summary>
        /// The optional department ID stays null when not given; nothing here checks that it
        /// exists.
        /// </summary>
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired=false)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }


        
        /// <summary>
        /// Unlike the fields above, the currency fields give no DataType; the home-currency default
        /// in the description is not set here, so an unset ID is null.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to home currency (eg: MYR/SGD)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }


        
        /// <summary>
        /// No initializer is present, so an unset rate is the decimal default 0, not 1, and
        /// anything a caller derives from it is 0 until the rate is set.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }


        
        /// <summary>
        /// The Local fields from here down are named as local amounts, but this class does no
        /// conversion; they agree with CurrencyRate and the document amounts only if the caller
        /// fills them that way.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }


        
        /// <summary>
        /// The value is 0 here only because 0 is the decimal default; the setter accepts any
        /// amount.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }


        
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }


        
        /// <summary>
        /// The local cent adjustment is a separate value from DocumentCentBalance above, and
        /// nothing here derives one from the other.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }


        
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }



        
        /// <summary>
        /// As with the local discount, this reads 0 only through the decimal default, not because
        /// anything here enforces it.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }


        /// <summary>
        /// Three gross-total properties share one description, yet each is its own column and
        /// nothing copies a value between them.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired=true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }


        /// <summary>
        /// The with-GST and without-GST discount totals are likewise independent; setting one
        /// leaves the other at whatever it held.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired=true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
    }



    /// <summary>
    /// This is a second view of the same AcCusSalesOrderM table for the SGP GST case. Its header
    /// fields repeat those of the currency class, so a change to a shared column must be made in
    /// both types.
    /// </summary>
    [Alias("AcCusSalesOrderM")]
    public class AcCusSalesOrderMSimple_GST_SGP
    {

        
        /// <summary>
        /// It uses the same primary key as the currency view, so both types address the same row
        /// for a given order number.
        /// </summary>
        [ApiMember(Description = "Sales Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcCusSalesOrderMID { get; set; }

        
        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCustomerID { get; set; }

        
        /// <summary>
        /// As in the currency view, the salesman default is not applied here and an unset value
        /// stays null.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired=false)]
        [DataMember]
        public string AcSalesmanID { get; set; }

        
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        
        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }
        
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }


        
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired=false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        
        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired=false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        
        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        
        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        
        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        
        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(100)", IsRequired=false)]
        [DataMember]
        public string DocumentYourReference { get; set; }




        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Remark", IsRequired=false)]
        [DataMember]
        public string ShipToRemark { get; set; }


        
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Ship To: Ship Via", IsRequired=false)]
        [DataMember]
        public string ShipToShipVia { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(MAX)", Description = "Ship To: Address 1", IsRequired=false)]
        [DataMember]
        public string ShipToAddress1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 2", IsRequired=false)]
        [DataMember]
        public string ShipToAddress2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 3", IsRequired=false)]
        [DataMember]
        public string ShipToAddress3 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Address 4", IsRequired=false)]
        [DataMember]
        public string ShipToAddress4 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Phone 1", IsRequired=false)]
        [DataMember]
        public string ShipToPhone2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Fax", IsRequired=false)]
        [DataMember]
        public string ShipToFax { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 1", IsRequired=false)]
        [DataMember]
        public string ShipToContact1 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Contact 2", IsRequired=false)]
        [DataMember]
        public string ShipToContact2 { get; set; }

        
        [ApiMember(DataType = "NVARCHAR(100)", Description = "Ship To: Attention", IsRequired=false)]
        [DataMember]
        public string ShipToAttention { get; set; }







        
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired=false)]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }


        
        /// <summary>
        /// AcAccountJobID appears only in this class, so reading through the currency view leaves
        /// that column out.
        /// </summary>
        [ApiMember(Description = "Account Job ID", DataType = "NVARCHAR(20)", IsRequired=false)]
        [DataMember]
        public string AcAccountJobID { get; set; }


        
        /// <summary>
        /// IsEnableGST is a plain string; nothing here limits it to one character or to Y or N, so
        /// null or any other text passes through unchanged.
        /// </summary>
        [ApiMember(Description = "Is Enable GST (Y/N). SGP GST Indicator", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsEnableGST { get; set; }


        
        /// <summary>
        /// This GST amount and the gross totals with and without GST are documented at six decimal
        /// places, while the other totals use two; a C# decimal holds either, and no rounding is
        /// done in this class.
        /// </summary>
        [ApiMember(Description = "Total GST Amount (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGSTAmount { get; set; }


        /// <summary>
        /// These three totals share wording with the WithoutGST trio further down, but they are
        /// separate columns and nothing here copies one into the other.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired=false)]
        [DataMember]
        public decimal DocumentItemGrossTotal { get; set; }


        [ApiMember(Description = "Discount Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired=false)]
        [DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }
        

        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired=false)]
        [DataMember]
        public decimal DocumentItemTotalPrice { get; set; }



        /// <summary>
        /// The with-GST trio is independent of the amounts above; a caller that fills only the
        /// plain totals leaves these at 0.
        /// </summary>
        [ApiMember(Description = "Gross Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }


        [ApiMember(Description = "Discount With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }


        [ApiMember(Description = "Total With GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }



        /// <summary>
        /// The without-GST trio is filled only by whatever sets the object; it is not derived from
        /// the with-GST values or the GST amount.
        /// </summary>
        [ApiMember(Description = "Gross Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,6)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }


        [ApiMember(Description = "Discount Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }


        /// <summary>
        /// Like every total marked as system calculated, this one is optional, and if never set it
        /// reads back as 0 rather than null.
        /// </summary>
        [ApiMember(Description = "Total Without GST (System Calculated based on Items Given)", DataType = "NUMERIC(18,2)", IsRequired = false)]
        [DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }




    }
}
