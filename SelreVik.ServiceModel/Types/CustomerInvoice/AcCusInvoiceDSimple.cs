/*
 * Describes one customer invoice line as a ServiceStack request and response type that OrmLite
 * also maps onto the AcCusInvoiceD table. Each property pairs a DataMember for serialization with
 * an ApiMember that only feeds the published API metadata, so IsRequired and DataType there
 * document the contract but neither validate input nor set column types. Quantities and money are
 * carried exactly as supplied, and nothing in the class computes the gross or total figures. A
 * line can carry child serial rows, meter readings and a per-line tax override.
 */
using ServiceStack.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// The alias makes OrmLite read and write table AcCusInvoiceD instead of a table named after
    /// the class, so AcCusInvoiceDSimple_Currency and AcCusInvoiceDSimple_GST_SGP map onto that
    /// same table.
    /// </summary>
    [Alias("AcCusInvoiceD")]
    public class AcCusInvoiceDSimple   
    {

        /// <summary>
        /// Row key as text, so a GUID string of up to 40 characters fits; each line needs its own
        /// value.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Record ID. Recommend use GUID", IsRequired = true, DataType = "NVARCHAR(40)")]
        [PrimaryKey]
        public string AcCusInvoiceDID { get; set; }
        /// <summary>
        /// Ties the line to its invoice header by invoice number, so many lines share one value.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Invoice Number", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcCusInvoiceMID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Number", IsRequired = true, DataType = "INT")]
        public int ItemNo { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock ID", IsRequired = true, DataType = "NVARCHAR(40)")]
        public string AcStockID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Stock UOM ID", IsRequired = true, DataType = "NVARCHAR(20)")]
        public string AcStockUOMID { get; set; }
        /// <summary>
        /// Unit price and quantity keep four decimal places while the totals keep two, so a product
        /// such as 1.3333 x 3 = 3.9999 has to be cut to two places before it fits ItemGrossTotal.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Unit Price", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemUnitPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Quantity", IsRequired = true, DataType = "NUMERIC(18,4)")]
        public decimal ItemQuantity { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemGrossTotal { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Discount Amount", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemDiscountAmount { get; set; }
        /// <summary>
        /// Expected to equal gross total minus discount, e.g. 37.50 - 2.50 = 35.00. The setter
        /// accepts any value, so agreement with the other two fields rests on whoever fills them.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", IsRequired = true, DataType = "NUMERIC(18,2)")]
        public decimal ItemTotalPrice { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Item Remark 1", IsRequired = true, DataType = "NVARCHAR(MAX)")]
        public string ItemRemark1 { get; set; }
        /// <summary>
        /// A Y/N string rather than a bool, and with no initializer it is null until set, not N.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Is Active. (Y/N). Default to N. If Y, please provide MatchType;MatchDocumentNo;MatchItemNo", IsRequired = true, DataType = "NVARCHAR(1)")]
        public string MatchIsActive { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Type. Valid Value: Sales Order; Delivery Order", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchType { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Number.", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string MatchDocumentNo { get; set; }
        /// <summary>
        /// A plain int, so when matching is off it still serializes as 0 rather than being absent.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Match Document Item Number. ", IsRequired = true, DataType = "INT")]
        public int MatchItemNo { get; set; }
        /// <summary>
        /// With Reference, OrmLite treats this list as related child rows rather than a column,
        /// filling and saving it only through its reference-aware load and save calls. Unlike its
        /// siblings, it has no DataMember attribute.
        /// </summary>
        [ServiceStack.ApiMember(Description = "Customer Invoice Order Serial List.", DataType = "List", IsRequired = false)]
        [Reference]
        public List<AcCusInvoiceDSerialSimple> AcCusInvoiceDSerial { get; set; }

        // ----- Meter fields (all optional; null for non-meter lines) -----
        [DataMember]
        [ServiceStack.ApiMember(Description = "Meter Type ID (mono/colour). Null for non-meter lines.", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcMRMeterTypeID { get; set; }
        /// <summary>
        /// Nullable, so a line without a meter carries null instead of 0, and a genuine reading of
        /// 0 stays distinct from no reading.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Previous (last billed) meter reading.", IsRequired = false, DataType = "INT")]
        public int? MRLastMeter { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Current meter reading being billed.", IsRequired = false, DataType = "INT")]
        public int? MRNewMeter { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Billing period start (meter line).", IsRequired = false, DataType = "DATETIME")]
        public DateTime? MRBillDateFrom { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "Billing period end (meter line). Drives the MRLastBilling write-back.", IsRequired = false, DataType = "DATETIME")]
        public DateTime? MRBillDateTo { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "SST tax code (AcTaxID). Optional; when provided (and valid in AcTax) it overrides the stock's default tax on the line. Null/blank => stock default (unchanged behaviour).", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcTaxID { get; set; }
        /// <summary>
        /// Kept as a Y/N string like MatchIsActive, and null until set.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "Price is tax-inclusive (Y/N). Optional; applied only when AcTaxID is provided.", IsRequired = false, DataType = "NVARCHAR(1)")]
        public string ItemIsGSTInclusive { get; set; }
        /// <summary>
        /// The class places no restriction on setting these e-invoice codes, and the read-only note
        /// exists only in the published description.
        /// </summary>
        [DataMember]
        [ServiceStack.ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemClassificationID { get; set; }
        [DataMember]
        [ServiceStack.ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", IsRequired = false, DataType = "NVARCHAR(20)")]
        public string AcEInvoiceItemTaxTypeID { get; set; }
    }
}
