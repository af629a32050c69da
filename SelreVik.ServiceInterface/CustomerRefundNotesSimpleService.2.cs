/*
 * Creates a customer refund note from a simplified request in a single POST. It finds the company
 * through the location and checks that the location, customer, optional salesman, original
 * customer invoice, payment methods and stock items exist. It then builds the header, detail and
 * payment rows in memory from company defaults, customer data and MyInvois e-invoice fields, and
 * saves them in one transaction. All checks share one validator: each failed lookup registers a
 * rule that always adds a failure, and the next Validate call throws it. The payment total must
 * equal the final amount before anything is written. After the commit, posting procedures run in a
 * fixed order, and the response is read back from the database.
 */
using System;
using System.Collections.Generic;
using SmartAccLibrary;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using System.Data;
using System.Linq;
using SelreVik.ServiceModel.Types;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SmartAccLibrary.Database;
using SelreVik.ServiceInterface.lib.EInvoiceMYS;
using ServiceStack.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Requests without an authenticated ServiceStack session are rejected before Post runs.
    /// </summary>
    [Authenticate]
    public class CustomerRefundNotesSimpleService : ServiceStack.Service
    {
        private const int PageCount = 20;

        /// <summary>
        /// ServiceStack rejects callers whose session lacks this permission before the method body
        /// runs. The method validates first, builds every row in memory, saves them in one
        /// transaction, posts them through stored procedures and returns the document as re-read
        /// from the database.
        /// </summary>
        [RequiredPermission("CustomerRefundNote-Transaction.ADD")]
        public object Post(CreateCustomerRefundNoteSimple request)
        {
            // Sets a 600-second command timeout on this connection. The same Db runs the lookups,
            // the saves and the posting procedures later on.
            Db.SetCommandTimeout(600);

            // ConvertTo maps the request's header, detail and payment DTOs onto new simple-record
            // instances. The loops below read these instances, and docHeader supplies the document
            // number for posting and for the final re-read.
            var docHeader = request.CustomerRefundNote.DocumentHeader.ConvertTo<CustomerRefundNote.AcCusRefundNoteMSimple>();
            var docDetails = request.CustomerRefundNote.DocumentDetails.ConvertTo<List<CustomerRefundNote.AcCusRefundNoteDSimple>>();
            var docPayments = request.CustomerRefundNote.DocumentPaymentDetails.ConvertTo<List<CustomerRefundNote.AcCusRefundNotePaySimple>>();

            var sqlAcLocationID = new List<IDbDataParameter>();

            sqlAcLocationID.Add(Db.CreateParam("AcLocationID", request.CustomerRefundNote.DocumentHeader.AcLocationID,
                                                dbType: System.Data.DbType.String));

            // The company is taken from the location row. If the location does not exist, Scalar
            // yields the default value, and the location-exists check further down throws before
            // any settings row is indexed.
            var tmpAcCompanyID = Db.Scalar<string>(@"SELECT AcCompanyID FROM AcLocation
                                                WHERE AcLocationID = @AcLocationID", sqlAcLocationID);
            // Every CreateBy and EditBy on the header, details and payments is stamped with this
            // fixed name, not with the authenticated user.
            var tmpLogUser = "WEB API";

            // SYSTEM SETTING
            var sqlParam = new List<IDbDataParameter>();

            // The company ID comes from the location lookup above. Every company-scoped query and
            // stored field below uses it.
            sqlParam.Add(Db.CreateParam("AcCompanyID", tmpAcCompanyID,
                                                    dbType: System.Data.DbType.String));

            // Supplies the default ledger accounts, department, job and the consolidation day
            // count used later. Only element [0] is read and no row count is checked, so a
            // settings row for the company is a precondition.
            var tmpCompanySystemSetting = Db.SqlList<AcCompanySystemSetting>(@"
                                    SELECT AcCompanyID
                                        , AccountNoTradeDebtorControl
                                        , AccountNoSales
                                        , AccountNoSalesReturn
                                        , AccountNoSalesTax
                                        , AccountNoSalesDiscount
                                        , AccountNoGSTOutputControl
                                        , AcAccountDepartmentID
                                        , AcAccountJobID
                                        , EInvoiceMYSConsolidateByDaysAfterMonth
                                    FROM AcCompanySystemSetting
                                    WHERE AcCompanyID = @AcCompanyID", sqlParam);

            // CONTACT
            var sqlCust = new List<IDbDataParameter>();

            sqlCust.Add(Db.CreateParam("AcCustomerID", request.CustomerRefundNote.DocumentHeader.AcCustomerID,
                                                        dbType: System.Data.DbType.String));

            // Term, salesman and currency come from the customer master. This list is indexed at
            // [0] only after the customer-exists check below has passed.
            var tmpContact = Db.SqlList<AcCustomer>(@"
                                    SELECT AcCustomerID
                                        , AcTermID
                                        , AcSalesmanID
                                        , AcCurrencyID
                                    FROM AcCustomer
                                    WHERE AcCustomerID = @AcCustomerID", sqlCust);
            
            //DocHeader insert
            var recHeader = new CustomerRefundNote.AcCusRefundNoteM();
            // Details and payments are collected here and written only after every row and the
            // payment total have passed validation.
            var recDetailList = new List<CustomerRefundNote.AcCusRefundNoteD> { };
            var recPaymentList = new List<CustomerRefundNote.AcCusRefundNotePay> { };

            // First pass runs the structural validator on the whole request. Any failure is thrown
            // before the existence lookups run.
            var recHeaderValidator = new CustomerRefundNoteSimple_Add_Validator();
            var recHeaderValResult = new ValidationResult();

            recHeaderValResult = recHeaderValidator.Validate(request.CustomerRefundNote);

            if (!recHeaderValResult.IsValid)
            {
                throw recHeaderValResult.ToException();
            }

            // Shared validator for every existence, total, save and posting check that follows.
            // Each failed check registers a Custom rule on the whole object, and that rule always
            // adds one failure. Validate re-runs every rule registered so far. Because each
            // registration is followed by a Validate that throws, a later Validate fails only when
            // a new rule was added after the last call.
            var lookUpItem = new CustomerRefundNoteSimpleValidator();

            #region Initialize
            var sqlObj = Db.CreateCommand();
            // SELECT 1 returns a row only when the key exists. ExecuteScalar therefore gives 1 for
            // an existing record and null otherwise.
            sqlObj.CommandText = @"SELECT 1 As Record FROM AcCusRefundNoteM WHERE AcCusRefundNoteMID = @AcCusRefundNoteMID";
            sqlObj.CommandType = CommandType.Text;
            sqlObj.Parameters.Add(Db.CreateParam("AcCusRefundNoteMID", request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                typeof(string)));
            // Here a non-null result is the error case: the refund note number must not already be
            // taken.
            if (sqlObj.ExecuteScalar() != null)
            {
                // The lambda captures request, so the message and attempted value are read when
                // Validate runs, not when the rule is registered.
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    // All existence failures share the property name IsExists under the parent
                    // chain. They differ only in message and error code (RecordExists or
                    // RecordNotExists).
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Record already exists. Invoice Number: {0}", request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID);
                    // The attempted value is the refund note number here and in the location,
                    // customer and salesman checks. The invoice check reports the invoice number
                    // instead.
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "RecordExists");
                    context.AddFailure(failure);
                });
            }

            var sqlObj2 = Db.CreateCommand();
            sqlObj2.CommandText = @"SELECT 1 As Record FROM AcLocation WHERE AcLocationID = @AcLocationID";
            sqlObj2.CommandType = CommandType.Text;
            sqlObj2.Parameters.Add(Db.CreateParam("AcLocationID", request.CustomerRefundNote.DocumentHeader.AcLocationID,
                                                typeof(string)));
            // From here on a null result is the error case: the referenced row does not exist.
            if (sqlObj2.ExecuteScalar() == null)
            {
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Location not exists. Location ID: {0}", request.CustomerRefundNote.DocumentHeader.AcLocationID);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            var sqlObj3 = Db.CreateCommand();
            sqlObj3.CommandText = @"SELECT 1 As Record FROM AcCustomer WHERE AcCustomerID = @AcCustomerID";
            sqlObj3.CommandType = CommandType.Text;
            sqlObj3.Parameters.Add(Db.CreateParam("AcCustomerID", request.CustomerRefundNote.DocumentHeader.AcCustomerID,
                                                typeof(string)));
            if (sqlObj3.ExecuteScalar() == null)
            {
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Customer not exists. Customer ID: {0}", request.CustomerRefundNote.DocumentHeader.AcCustomerID);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "RecordNotExists");
                    context.AddFailure(failure);
                }); //rule for
            }

            // Set only when the request names a salesman. It later decides whether the header
            // salesman comes from the request or from the customer master.
            var IsUseDocHeadSalesAcc = false;

            // Only a null ID skips the check. An empty string counts as provided and is looked up
            // like any other value.
            if (request.CustomerRefundNote.DocumentHeader.AcSalesmanID != null)
            {
                IsUseDocHeadSalesAcc = true;

                var sqlObj4 = Db.CreateCommand();
                sqlObj4.CommandText = @"SELECT 1 As Record FROM AcSalesman WHERE AcSalesmanID = @AcSalesmanID";
                sqlObj4.CommandType = CommandType.Text;
                sqlObj4.Parameters.Add(Db.CreateParam("AcSalesmanID", request.CustomerRefundNote.DocumentHeader.AcSalesmanID,
                                                    typeof(string)));
                if (sqlObj4.ExecuteScalar() == null)
                {
                    lookUpItem.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Salesman not exists. Salesman ID: {0}", request.CustomerRefundNote.DocumentHeader.AcSalesmanID);
                        var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                    "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }
            } //if

            var sqlObj5 = Db.CreateCommand();
            sqlObj5.CommandText = @"SELECT 1 As Record FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @AcCusInvoiceMID";
            sqlObj5.CommandType = CommandType.Text;
            sqlObj5.Parameters.Add(Db.CreateParam("AcCusInvoiceMID", request.CustomerRefundNote.DocumentHeader.AcCusInvoiceMID,
                                                typeof(string)));
            // The refund must reference an existing customer invoice. That invoice number later
            // becomes the e-invoice match document and the key for finding its validation UUID.
            if (sqlObj5.ExecuteScalar() == null)
            {
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Customer Invoice Number not exists. Customer Invoice Number: {0}", request.CustomerRefundNote.DocumentHeader.AcCusInvoiceMID);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusInvoiceMID,
                                                                "RecordNotExists");
                    context.AddFailure(failure);
                });
            }

            // Valaidte the request based on the rule above+
            recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
            // All failures registered since the last check are reported in one exception. For
            // example, a missing location and a missing customer both appear in the same error.
            if (!recHeaderValResult.IsValid)
            {
                throw recHeaderValResult.ToException();
            }
            #endregion

            #region SP HEADER
            // INIT ATTRIBUTE
            recHeader.AcAccountDepartmentID = tmpCompanySystemSetting[0].AcAccountDepartmentID;
            // Department, job and the trade, tax and discount accounts all come from the company
            // settings row, not from the request.
            recHeader.AcAccountJobID = tmpCompanySystemSetting[0].AcAccountJobID;
            recHeader.AcCompanyID = tmpAcCompanyID;
            recHeader.AccountNoDiscount = tmpCompanySystemSetting[0].AccountNoSalesDiscount;
            recHeader.AccountNoTax = tmpCompanySystemSetting[0].AccountNoSalesTax;
            recHeader.AccountNoTrade = tmpCompanySystemSetting[0].AccountNoTradeDebtorControl;
            recHeader.AcCountryID = "";
            // Currency comes from the customer, but the rate is fixed at 1 just below. Each local
            // amount is therefore set equal to its document-currency amount.
            recHeader.AcCurrencyID = tmpContact[0].AcCurrencyID;
            recHeader.AcCusRefundNoteMID = request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID;
            recHeader.AcCustomerID = request.CustomerRefundNote.DocumentHeader.AcCustomerID;
            recHeader.AcLocationID = request.CustomerRefundNote.DocumentHeader.AcLocationID;
            
            // Example: a request salesman that passed the lookup goes on the header. With no
            // salesman in the request, the customer's default salesman is used.
            if (IsUseDocHeadSalesAcc)
            {
                recHeader.AcSalesmanID = request.CustomerRefundNote.DocumentHeader.AcSalesmanID; 
            }
            else
            {
                recHeader.AcSalesmanID = tmpContact[0].AcSalesmanID;
            }

            recHeader.AcTermID = tmpContact[0].AcTermID;
            recHeader.CreateBy = tmpLogUser;
            recHeader.CreateDate = DateTime.Now;
            recHeader.CurrencyRate = 1;
            // Header totals are summed from the request's detail lines. Example: line total prices
            // of 100.00 and 50.00 with a cent balance of -0.02 give a net of 150.00 and a final of
            // 149.98. An empty detail list sums to 0.
            recHeader.DocumentItemGrossTotal = request.CustomerRefundNote.DocumentDetails.Sum(item => item.ItemGrossTotal);
            recHeader.DocumentItemDiscountTotal = request.CustomerRefundNote.DocumentDetails.Sum(item => item.ItemDiscountAmount);
            recHeader.DocumentItemTotalPrice = request.CustomerRefundNote.DocumentDetails.Sum(item => item.ItemTotalPrice);
            // Net equals the sum of the line total prices. No document-level discount is applied,
            // matching DocumentDiscountAmount = 0 below.
            recHeader.DocumentNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentCentBalance = request.CustomerRefundNote.DocumentHeader.DocumentCentBalance;
            recHeader.DocumentFinalAmount = recHeader.DocumentNetAmount + recHeader.DocumentCentBalance;
            // Only the date part of the request's document date is stored.
            recHeader.DocumentDate = request.CustomerRefundNote.DocumentHeader.DocumentDate.Date;
            recHeader.DocumentDiscountAmount = 0;
            recHeader.DocumentDiscountType = "";
            // GST is off (IsEnableGST = "N", GST amounts 0). Each with-GST, without-GST and local
            // variant therefore gets the same total as its plain counterpart.
            recHeader.DocumentItemDiscountAmountWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemDiscountAmountWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentItemGSTAmount = 0;
            recHeader.DocumentItemLocalGSTAmount = 0;
            recHeader.DocumentItemTotalPriceWithGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentItemTotalPriceWithoutGST = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentLocalCentBalance = request.CustomerRefundNote.DocumentHeader.DocumentCentBalance;
            recHeader.DocumentLocalDiscountAmount = 0;
            recHeader.DocumentLocalFinalAmount = recHeader.DocumentFinalAmount;
            recHeader.DocumentLocalItemDiscountTotalWithGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemDiscountTotalWithoutGST = recHeader.DocumentItemDiscountTotal;
            recHeader.DocumentLocalItemGrossTotal = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemGrossTotalWithoutGST = recHeader.DocumentItemGrossTotal;
            recHeader.DocumentLocalItemTotalPrice = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentLocalNetAmount = recHeader.DocumentItemTotalPrice;
            recHeader.DocumentNote = "";
            recHeader.DocumentRemark = request.CustomerRefundNote.DocumentHeader.DocumentRemark;
            recHeader.DocumentYourReference = request.CustomerRefundNote.DocumentHeader.DocumentYourReference;
            recHeader.EditBy = tmpLogUser;
            recHeader.EditDate = DateTime.Now;
            recHeader.ExportDeclarationNumber = "";
            recHeader.ExtraRemark1 = request.CustomerRefundNote.DocumentHeader.ExtraRemark1;
            recHeader.ExtraRemark2 = request.CustomerRefundNote.DocumentHeader.ExtraRemark2;
            recHeader.ExtraRemark3 = request.CustomerRefundNote.DocumentHeader.ExtraRemark3;
            recHeader.ExtraRemark4 = request.CustomerRefundNote.DocumentHeader.ExtraRemark4;
            // The flags are Y/N strings. The note starts active, with GST, SLT and SVT off and
            // cent rounding on.
            recHeader.IsCancel = "N";
            recHeader.IsEnableGST = "N";
            recHeader.IsEnableSLT = "N";
            recHeader.IsEnableSVT = "N";
            recHeader.IsRoundCent = "Y";

            // This invoice number passed the existence check above.
            recHeader.AcCusInvoiceMID = request.CustomerRefundNote.DocumentHeader.AcCusInvoiceMID;
            recHeader.DocumentReason = request.CustomerRefundNote.DocumentHeader.DocumentReason;
            recHeader.RefDocumentNo = request.CustomerRefundNote.DocumentHeader.RefDocumentNo;
            recHeader.ShipToAddress1 = request.CustomerRefundNote.DocumentHeader.ShipToAddress1;
            recHeader.ShipToAddress2 = request.CustomerRefundNote.DocumentHeader.ShipToAddress2;
            recHeader.ShipToAddress3 = request.CustomerRefundNote.DocumentHeader.ShipToAddress3;
            recHeader.ShipToAddress4 = request.CustomerRefundNote.DocumentHeader.ShipToAddress4;
            recHeader.ShipToAttention = request.CustomerRefundNote.DocumentHeader.ShipToAttention;
            recHeader.ShipToContact1 = request.CustomerRefundNote.DocumentHeader.ShipToContact1;
            recHeader.ShipToContact2 = request.CustomerRefundNote.DocumentHeader.ShipToContact2;
            recHeader.ShipToFax = request.CustomerRefundNote.DocumentHeader.ShipToFax;
            recHeader.ShipToPhone1 = request.CustomerRefundNote.DocumentHeader.ShipToPhone1;
            recHeader.ShipToPhone2 = request.CustomerRefundNote.DocumentHeader.ShipToPhone2;
            recHeader.ShipToRemark = request.CustomerRefundNote.DocumentHeader.ShipToRemark;
            recHeader.ShipToShipVia = request.CustomerRefundNote.DocumentHeader.ShipToShipVia;
            recHeader.SSTExemptionCertNumber = "";
            recHeader.Stamp = 0;
            #endregion

            #region SP MYINVOIS
            // The helper runs its e-invoice reads on the same connection: enablement, settings,
            // the company record and the customer record.
            var lInvoiceMYSHelper = new EInvoiceMYSHelper(Db);
            var lConsolidateInvoiceDate = request.CustomerRefundNote.DocumentHeader.DocumentDate;
            // Whether e-invoicing applies is decided from the document's date and the company. The
            // result is stored as the helper's Y/N text and controls the consolidation dates
            // below.
            var lIsEnableEInvoiceMYS = lInvoiceMYSHelper.IsEnableEInvoiceMYS(lConsolidateInvoiceDate.Date, tmpAcCompanyID);
            lInvoiceMYSHelper.GetCompanySystemSetting(tmpAcCompanyID);
            var lCompanyRecord = lInvoiceMYSHelper.GetAcCompany(tmpAcCompanyID);
            // This customer record feeds the not-applicable flag, the buyer fallbacks and the
            // e-invoice currency. It is separate from the AcCustomer query above.
            var lAcCustomerRecord = lInvoiceMYSHelper.GetAcCustomer(request.CustomerRefundNote.DocumentHeader.AcCustomerID);
            var lIsUseTransactionBuyerElement = request.CustomerRefundNote.DocumentHeader.IsUseTransactionBuyerElement;
            recHeader.IsEnableEInvoiceMYS = lInvoiceMYSHelper.BooleanToStringYN(lIsEnableEInvoiceMYS);
            recHeader.IsConsolidatedEInvoice = "N";
            recHeader.EInvoiceDocumentNumber_Consolidated = String.Empty;
            // The flow is chosen in priority order. An explicit request value of "Open", "Ready to
            // Submit" or "Not Applicable" wins, compared case-sensitively. Otherwise a customer
            // with EInvoiceIsNotApplicable = "Y" gets "Not Applicable". Anything else, including
            // null or "open", becomes "Ready to Submit". Not Applicable uses type "NA" with an
            // empty tax type; the other flows use type "04" and tax type "06".
            if (request.CustomerRefundNote.DocumentHeader.AcEInvoiceDocumentFlowID == "Open")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Open";
                recHeader.AcEInvoiceDocumentTypeID = "04";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (request.CustomerRefundNote.DocumentHeader.AcEInvoiceDocumentFlowID == "Ready to Submit")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "04";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            else if (request.CustomerRefundNote.DocumentHeader.AcEInvoiceDocumentFlowID == "Not Applicable")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
            }
            else if (lAcCustomerRecord.EInvoiceIsNotApplicable == "Y")
            {
                recHeader.AcEInvoiceDocumentFlowID = "Not Applicable";
                recHeader.AcEInvoiceDocumentTypeID = "NA";
                recHeader.AcEInvoiceItemTaxTypeID_Document = String.Empty;
            }
            else
            {
                recHeader.AcEInvoiceDocumentFlowID = "Ready to Submit";
                recHeader.AcEInvoiceDocumentTypeID = "04";
                recHeader.AcEInvoiceItemTaxTypeID_Document = "06";
            }
            // The three consolidation dates are set only when e-invoicing is enabled. Otherwise
            // they keep whatever value the new header already holds.
            if (lIsEnableEInvoiceMYS)
            {
                var lDocumentDate = request.CustomerRefundNote.DocumentHeader.DocumentDate;
                var lStartDate = lDocumentDate.Date;
                // Computes the first day of the following month. AddMonths also rolls the last
                // month of a year into the first month of the next.
                var lStartNextMonthDate = new DateTime(lDocumentDate.Date.AddMonths(1).Year, lDocumentDate.Date.AddMonths(1).Month, 1);
                var lEndDate = lStartDate;
                // Example: for a document on the 15th of a month, lStartNextMonthDate is the 1st
                // of the next month and this value is the 7th of that month.
                var lEligibleStartSubmitDate = new DateTime(lStartNextMonthDate.Year, lStartNextMonthDate.Month, 7);
                // With EInvoiceMYSConsolidateByDaysAfterMonth = 10, this is the 1st plus 9 days,
                // which is the 10th of the next month.
                var lEligibleEndSubmitDate = lStartNextMonthDate.AddDays(tmpCompanySystemSetting[0].EInvoiceMYSConsolidateByDaysAfterMonth - 1);
                // As assigned: DateFrom gets the document's day itself, because lEndDate equals
                // lStartDate. DateTo gets the 7th of the next month, and the scheduled date gets
                // the day-count result.
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateFrom = lEndDate;
                recHeader.ConsolidatedEInvoiceEligibleSubmitDateTo = lEligibleStartSubmitDate;
                recHeader.ConsolidatedEInvoiceScheduledSubmitDate = lEligibleEndSubmitDate;
            }
            // Supplier e-invoice details are copied unchanged from the company record, with no
            // placeholder defaults.
            recHeader.EInvoiceRegName_Supplier = lCompanyRecord.EInvoiceRegName;
            recHeader.EInvoiceRegTIN_Supplier = lCompanyRecord.EInvoiceRegTIN;
            recHeader.EInvoiceRegNumber_Supplier = lCompanyRecord.EInvoiceRegNumber;
            recHeader.EInvoiceSupplierIsMalaysian = lCompanyRecord.EInvoiceIsMalaysian;
            recHeader.EInvoiceSupplierRegType = lCompanyRecord.EInvoiceRegType;
            recHeader.EInvoiceSupplierRegNumber_NRIC = lCompanyRecord.EInvoiceRegNumber_NRIC;
            recHeader.EInvoiceSupplierRegNumber_PASSPORT = lCompanyRecord.EInvoiceRegNumber_PASSPORT;
            recHeader.EInvoiceSupplierRegNumber_BRN = lCompanyRecord.EInvoiceRegNumber_BRN;
            recHeader.EInvoiceSupplierRegNumber_ARMY = lCompanyRecord.EInvoiceRegNumber_ARMY;
            recHeader.EInvoiceRegSSTNumber_Supplier = lCompanyRecord.EInvoiceRegSSTNumber;
            recHeader.EInvoiceRegTourismTaxRegNumber_Supplier = lCompanyRecord.EInvoiceRegTourismTaxRegNumber;
            recHeader.EInvoiceRegEmail_Supplier = lCompanyRecord.EInvoiceRegEmail;
            recHeader.AcEInvoiceSupplierMSICID_Supplier = lCompanyRecord.AcEInvoiceSupplierMSICID;
            recHeader.EInvoiceRegBusinessActivityDescription_Supplier = lCompanyRecord.EInvoiceRegBusinessActivityDescription;
            recHeader.EInvoiceAddressLine0_Supplier = lCompanyRecord.EInvoiceAddressLine0;
            recHeader.EInvoiceAddressLine1_Supplier = lCompanyRecord.EInvoiceAddressLine1;
            recHeader.EInvoiceAddressLine2_Supplier = lCompanyRecord.EInvoiceAddressLine2;
            recHeader.EInvoiceAddressPostalZone_Supplier = lCompanyRecord.EInvoiceAddressPostalZone;
            recHeader.EInvoiceAddressCityName_Supplier = lCompanyRecord.EInvoiceAddressCityName;
            recHeader.AcEInvoiceAddressStateID_Supplier = lCompanyRecord.AcEInvoiceAddressStateID;
            recHeader.AcEInvoiceAddressCountryID_Supplier = lCompanyRecord.AcEInvoiceAddressCountryID;
            recHeader.EInvoiceRegContactNumber_Supplier = lCompanyRecord.EInvoiceRegContactNumber;
            // Buyer details come from one of two sources. When the request does not ask for its
            // own buyer element, every field is read from the customer master and empty values get
            // placeholders. Otherwise each field takes the request value when it is non-null and
            // falls back to the master.
            if (!lIsUseTransactionBuyerElement)
            {
                recHeader.EInvoiceRegName_Buyer = lAcCustomerRecord.EInvoiceRegName;
                recHeader.EInvoiceRegTIN_Buyer = lAcCustomerRecord.EInvoiceRegTIN;
                // An empty TIN from the master is replaced with a fixed TIN value.
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                recHeader.EInvoiceRegNumber_Buyer = lAcCustomerRecord.EInvoiceRegNumber;
                recHeader.EInvoiceBuyerIsMalaysian = lAcCustomerRecord.EInvoiceIsMalaysian;
                recHeader.EInvoiceBuyerRegType = lAcCustomerRecord.EInvoiceRegType;
                // Only the number field that matches the registration type is filled. It comes
                // from its own master field or, when that is empty, from the general registration
                // number. Example: type "BRN" with an empty BRN field takes EInvoiceRegNumber. A
                // type outside the four assigns none of them.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = lAcCustomerRecord.EInvoiceRegNumber_NRIC;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_NRIC))
                    {
                        recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = lAcCustomerRecord.EInvoiceRegNumber_BRN;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_BRN))
                    {
                        recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = lAcCustomerRecord.EInvoiceRegNumber_PASSPORT;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_PASSPORT))
                    {
                        recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = lAcCustomerRecord.EInvoiceRegNumber_ARMY;
                    if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegNumber_ARMY))
                    {
                        recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                    }
                }
                // Empty SST number, email, postcode, city and contact number become "NA". Empty
                // state and country get the fixed codes "17" and "MYS". Name and address lines get
                // no placeholder.
                recHeader.EInvoiceRegSSTNumber_Buyer = lAcCustomerRecord.EInvoiceRegSSTNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                recHeader.EInvoiceRegEmail_Buyer = lAcCustomerRecord.EInvoiceRegEmail;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }
                recHeader.EInvoiceAddressLine0_Buyer = lAcCustomerRecord.EInvoiceAddressLine0;
                recHeader.EInvoiceAddressLine1_Buyer = lAcCustomerRecord.EInvoiceAddressLine1;
                recHeader.EInvoiceAddressLine2_Buyer = lAcCustomerRecord.EInvoiceAddressLine2;
                recHeader.EInvoiceAddressPostalZone_Buyer = lAcCustomerRecord.EInvoiceAddressPostalZone;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                recHeader.EInvoiceAddressCityName_Buyer = lAcCustomerRecord.EInvoiceAddressCityName;
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                recHeader.AcEInvoiceAddressStateID_Buyer = lAcCustomerRecord.AcEInvoiceAddressStateID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }
                recHeader.AcEInvoiceAddressCountryID_Buyer = lAcCustomerRecord.AcEInvoiceAddressCountryID;
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                recHeader.EInvoiceRegContactNumber_Buyer = lAcCustomerRecord.EInvoiceRegContactNumber;
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer))
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            else
            {
                // A request value is taken whenever it is non-null, so an empty string still
                // overrides the master. The IsNullOrEmpty checks after some fields then replace it
                // with the placeholder. Example: a request TIN of "" overrides the master TIN and
                // then becomes the fixed TIN.
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegName_Buyer != null)
                {
                    recHeader.EInvoiceRegName_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegName_Buyer = lAcCustomerRecord.EInvoiceRegName;
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegTIN_Buyer != null)
                {
                    recHeader.EInvoiceRegTIN_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegTIN_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegTIN_Buyer = lAcCustomerRecord.EInvoiceRegTIN;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegTIN_Buyer))
                {
                    recHeader.EInvoiceRegTIN_Buyer = "EI00000000010";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = lAcCustomerRecord.EInvoiceRegNumber;
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceBuyerIsMalaysian != null)
                {
                    recHeader.EInvoiceBuyerIsMalaysian = request.CustomerRefundNote.DocumentHeader.EInvoiceBuyerIsMalaysian;
                }
                else
                {
                    recHeader.EInvoiceBuyerIsMalaysian = lAcCustomerRecord.EInvoiceIsMalaysian;
                }
                // Defaults that exist only in this branch: nationality "Y" and registration type
                // "NRIC" apply when both the request and the master leave the field empty.
                if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerIsMalaysian))
                {
                    recHeader.EInvoiceBuyerIsMalaysian = "Y";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceBuyerRegType != null)
                {
                    recHeader.EInvoiceBuyerRegType = request.CustomerRefundNote.DocumentHeader.EInvoiceBuyerRegType;
                }
                else
                {
                    recHeader.EInvoiceBuyerRegType = lAcCustomerRecord.EInvoiceRegType;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceBuyerRegType))
                {
                    recHeader.EInvoiceBuyerRegType = "NRIC";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegNumber_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegNumber_Buyer = lAcCustomerRecord.EInvoiceRegNumber;
                }
                // Unlike the master branch, the type-specific number here is always copied from
                // the general registration number chosen above.
                if (recHeader.EInvoiceBuyerRegType == "NRIC")
                {
                    recHeader.EInvoiceBuyerRegNumber_NRIC = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "BRN")
                {
                    recHeader.EInvoiceBuyerRegNumber_BRN = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "PASSPORT")
                {
                    recHeader.EInvoiceBuyerRegNumber_PASSPORT = recHeader.EInvoiceRegNumber_Buyer;
                }
                else if (recHeader.EInvoiceBuyerRegType == "ARMY")
                {
                    recHeader.EInvoiceBuyerRegNumber_ARMY = recHeader.EInvoiceRegNumber_Buyer;
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegSSTNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegSSTNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = lAcCustomerRecord.EInvoiceRegSSTNumber;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegSSTNumber_Buyer))
                {
                    recHeader.EInvoiceRegSSTNumber_Buyer = "NA";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegEmail_Buyer != null)
                {
                    recHeader.EInvoiceRegEmail_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegEmail_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegEmail_Buyer = lAcCustomerRecord.EInvoiceRegEmail;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegEmail_Buyer))
                {
                    recHeader.EInvoiceRegEmail_Buyer = "NA";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceAddressLine0_Buyer != null)
                {
                    recHeader.EInvoiceAddressLine0_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceAddressLine0_Buyer;
                    recHeader.EInvoiceAddressLine1_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceAddressLine1_Buyer;
                    recHeader.EInvoiceAddressLine2_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceAddressLine2_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressLine0_Buyer = lAcCustomerRecord.EInvoiceAddressLine0;
                    recHeader.EInvoiceAddressLine1_Buyer = lAcCustomerRecord.EInvoiceAddressLine1;
                    recHeader.EInvoiceAddressLine2_Buyer = lAcCustomerRecord.EInvoiceAddressLine2;
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceAddressPostalZone_Buyer != null)
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceAddressPostalZone_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = lAcCustomerRecord.EInvoiceAddressPostalZone;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressPostalZone_Buyer))
                {
                    recHeader.EInvoiceAddressPostalZone_Buyer = "NA";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceAddressCityName_Buyer != null)
                {
                    recHeader.EInvoiceAddressCityName_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceAddressCityName_Buyer;
                }
                else
                {
                    recHeader.EInvoiceAddressCityName_Buyer = lAcCustomerRecord.EInvoiceAddressCityName;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceAddressCityName_Buyer))
                {
                    recHeader.EInvoiceAddressCityName_Buyer = "NA";
                }
                if (request.CustomerRefundNote.DocumentHeader.AcEInvoiceAddressStateID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = request.CustomerRefundNote.DocumentHeader.AcEInvoiceAddressStateID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = lAcCustomerRecord.AcEInvoiceAddressStateID;
                }
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressStateID_Buyer))
                {
                    recHeader.AcEInvoiceAddressStateID_Buyer = "17";
                }
                if (request.CustomerRefundNote.DocumentHeader.AcEInvoiceAddressCountryID_Buyer != null)
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = request.CustomerRefundNote.DocumentHeader.AcEInvoiceAddressCountryID_Buyer;
                }
                else
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = lAcCustomerRecord.AcEInvoiceAddressCountryID;
                }
                if (String.IsNullOrEmpty(recHeader.AcEInvoiceAddressCountryID_Buyer))
                {
                    recHeader.AcEInvoiceAddressCountryID_Buyer = "MYS";
                }
                if (request.CustomerRefundNote.DocumentHeader.EInvoiceRegContactNumber_Buyer != null)
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = request.CustomerRefundNote.DocumentHeader.EInvoiceRegContactNumber_Buyer;
                }
                else
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = lAcCustomerRecord.EInvoiceRegContactNumber;
                }
                if (String.IsNullOrEmpty(recHeader.EInvoiceRegContactNumber_Buyer))
                {
                    recHeader.EInvoiceRegContactNumber_Buyer = "NA";
                }
            }
            // The version comes from the helper's e-invoice data for the company, or is "1.0" when
            // the helper returns null.
            var lEInvoiceRecord = lInvoiceMYSHelper.InitEInvoiceData(tmpAcCompanyID);
            if (lEInvoiceRecord != null)
            {
                recHeader.EInvoiceVersion = lEInvoiceRecord.EInvoiceVersion;
            }
            else
            {
                recHeader.EInvoiceVersion = "1.0";
            }
            // The refund note number also serves as the e-invoice document number.
            recHeader.EInvoiceDocumentNumber = recHeader.AcCusRefundNoteMID;
            recHeader.EInvoiceValidationUUID_Original = String.Empty;
            recHeader.EInvoiceCancelReason = String.Empty;
            recHeader.EInvoiceDate = request.CustomerRefundNote.DocumentHeader.DocumentDate.Date;
            // Combines the document's day with the server's current time of day. Example: a
            // request made at 14:30 gets the document's day at 14:30.
            recHeader.EInvoiceDateTime = request.CustomerRefundNote.DocumentHeader.DocumentDate.Date.Add(DateTime.Now.TimeOfDay);
            recHeader.EInvoiceIssuerDigitalSignature = String.Empty;
            // The e-invoice currency comes from the helper's customer record, and its rate is
            // fixed at 1 like the header's.
            recHeader.AcEInvoiceCurrencyID = lAcCustomerRecord.AcCurrencyID;
            recHeader.EInvoiceCurrencyRate = 1;
            recHeader.AcEInvoiceBillingFrequencyID = null;
            recHeader.EInvoiceBillingPeriodStartDate = null;
            recHeader.EInvoiceBillingPeriodEndDate = null;
            // Keeps the document tax type non-null. Every flow branch above has already assigned
            // it.
            recHeader.AcEInvoiceItemTaxTypeID_Document = recHeader.AcEInvoiceItemTaxTypeID_Document ?? String.Empty;
            recHeader.EInvoiceDocumentTaxAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTotalTaxableAmountPerTaxType = 0;
            recHeader.EInvoiceDocumentTaxExemptionDetails = null;
            recHeader.EInvoiceDocumentAmountExemptedFromTax = 0;
            // The e-invoice totals are derived from the header totals above. With the earlier
            // example (net 150.00, cent balance -0.02, final 149.98): rounding is -0.02, net and
            // including-tax are 150.00, excluding-tax is 150.00 minus the zero document discount,
            // and payable is 149.98. Total tax is the GST amount, 0.
            recHeader.EInvoiceTotalDiscountValue = recHeader.DocumentItemDiscountAmountWithoutGST + recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceRoundingAmount = recHeader.DocumentCentBalance;
            recHeader.EInvoiceTotalFeeChargeAmount = 0;
            recHeader.EInvoiceTotalTaxAmount = recHeader.DocumentItemGSTAmount;
            recHeader.EInvoiceTotalNetAmount = recHeader.DocumentNetAmount;
            recHeader.EInvoiceTotalExcludingTax = recHeader.DocumentItemTotalPriceWithoutGST - recHeader.DocumentDiscountAmount;
            recHeader.EInvoiceTotalIncludingTax = recHeader.DocumentNetAmount;
            recHeader.EInvoiceTotalPayableAmount = recHeader.DocumentFinalAmount;
            recHeader.AcEInvoicePaymentModeID = null;
            recHeader.EInvoiceSupplierBankAccountNumber = null;
            recHeader.EInvoicePaymentTerms = null;
            recHeader.EInvoicePrePaymentAmount = 0;
            recHeader.EInvoicePrePaymentDate = null;
            recHeader.EInvoicePrePaymentDateTime = null;
            recHeader.EInvoicePrePaymentReferenceNumber = null;
            recHeader.EInvoiceBillReferenceNumber = null;
            // There is no separate shipping recipient. Billing is marked the same as shipping, and
            // the recipient fields are nulled apart from a default nationality and registration
            // type.
            recHeader.EInvoiceIsShippingRecipientApplicable = "N";
            recHeader.EInvoiceIsBillingSameAsShipping = "Y";
            recHeader.EInvoiceShippingRecipientName = null;
            recHeader.EInvoiceShippingRecipientAddressLine0 = null;
            recHeader.EInvoiceShippingRecipientAddressLine1 = null;
            recHeader.EInvoiceShippingRecipientAddressLine2 = null;
            recHeader.EInvoiceShippingRecipientAddressPostalZone = null;
            recHeader.EInvoiceShippingRecipientAddressCityName = null;
            recHeader.AcEInvoiceAddressStateID_ShippingRecipient = null;
            recHeader.AcEInvoiceAddressCountryID_ShippingRecipient = null;
            recHeader.EInvoiceShippingRecipientTIN = null;
            recHeader.EInvoiceShippingRecipientRegNumber = null;
            recHeader.EInvoiceShippingRecipientIsMalaysian = "Y";
            recHeader.EInvoiceShippingRecipientRegType = "BRN";
            recHeader.EInvoiceShippingRecipientRegNumber_NRIC = null;
            recHeader.EInvoiceShippingRecipientRegNumber_PASSPORT = null;
            recHeader.EInvoiceShippingRecipientRegNumber_BRN = null;
            recHeader.EInvoiceShippingRecipientRegNumber_ARMY = null;
            recHeader.EInvoiceCustomsFormReferenceNumber = null;
            recHeader.EInvoiceIncoterms = null;
            recHeader.EInvoiceFreeTradeAgreement = null;
            recHeader.EInvoiceAuthorisationNumberForCertifiedExporter = null;
            recHeader.EInvoiceCustomsFormNo2ReferenceNumber = null;
            recHeader.EInvoiceAdditionalDiscountAmount = 0;
            recHeader.EInvoiceAdditionalFeeAmount = 0;
            recHeader.EInvoiceOtherChargesIsEnabled = "N";
            recHeader.EInvoiceOtherChargesAmount = 0;
            recHeader.EInvoiceOtherChargesReason = null;
            // The refund is matched to the original customer invoice by its number, as both match
            // document and reference.
            recHeader.EInvoiceMatchType = "Customer Invoice";
            recHeader.EInvoiceMatchDocumentNo = recHeader.AcCusInvoiceMID;
            recHeader.EInvoiceMatchReferenceNumber = recHeader.AcCusInvoiceMID;
            // Reads the validation UUID stored for the original invoice's e-invoice transaction.
            // If no row is found or the value is empty, EInvoiceValidationUUID_Original stays
            // empty.
            var lExistingEInvoiceValidationUUID = Db.Single<String>(@"SELECT EInvoiceValidationUUID
                                                                        FROM AcEInvoiceTransactionM
                                                                        WHERE DocumentType = @DocumentType
                                                                        AND DocumentNumber = @DocumentNumber", new
            {
                DocumentType = "Customer Invoice",
                DocumentNumber = recHeader.AcCusInvoiceMID,
            });
            if (String.IsNullOrEmpty(lExistingEInvoiceValidationUUID))
            {
                recHeader.EInvoiceValidationUUID_Original = String.Empty;
            }
            else
            {
                recHeader.EInvoiceValidationUUID_Original = lExistingEInvoiceValidationUUID;
            }
            #endregion

            //DocPayment insert
            foreach (var detRow in docPayments)
            {
                var recPayment = new CustomerRefundNote.AcCusRefundNotePay();
                var detRowSqlParam = new List<IDbDataParameter>();

                // INIT ATTRIBUTE
                var tmpBillPaymentMethod = new List<AcBillPaymentMethod>();
                // Each payment method is looked up for its payment account and bank-charge
                // account.
                detRowSqlParam.Clear();
                detRowSqlParam.Add(Db.CreateParam("AcBillPaymentMethodID", detRow.AcBillPaymentMethodID,
                                                        dbType: System.Data.DbType.String));

                tmpBillPaymentMethod = Db.SqlList<AcBillPaymentMethod>(@"
                                        SELECT AcBillPaymentMethodID
                                            , AccountNoPayment
                                            , AccountNoBankCharge
                                        FROM AcBillPaymentMethod
                                        WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", detRowSqlParam);

                // An unknown method registers a failure, and the Validate right after throws it.
                // The [0] reads below are therefore reached only when at least one row was found.
                if (tmpBillPaymentMethod == null || tmpBillPaymentMethod.Count == 0)
                {
                    lookUpItem.RuleFor(r => r).Custom((r, context) =>
                    {
                        string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                        string errorMsg = string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID);
                        var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                    "RecordNotExists");
                        context.AddFailure(failure);
                    });
                }

                // Valaidte the request based on the rule above+
                recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
                if (!recHeaderValResult.IsValid)
                {
                    throw recHeaderValResult.ToException();
                }


                #region SP DETAIL Payment
                // Each payment row gets a new GUID key, and its display sequence copies the
                // request's ItemNo.
                recPayment.AcCusRefundNotePayID = Guid.NewGuid().ToString();
                recPayment.AcCusRefundNoteMID = request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID;
                recPayment.ItemNo = detRow.ItemNo;
                recPayment.ItemDisplaySeq = recPayment.ItemNo;
                recPayment.AcBillPaymentMethodID = detRow.AcBillPaymentMethodID;
                recPayment.ItemReferenceNumber = detRow.ItemReferenceNumber;
                recPayment.ItemRemark1 = detRow.ItemRemark1;
                recPayment.ItemRemark2 = "";
                recPayment.ItemCurrencyRate = 1;
                recPayment.ItemBankCharge = 0;
                // The request's currency amount fills the payment, local and currency amount
                // fields. With rate 1 and a bank charge of 0, they are all equal.
                recPayment.ItemPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recPayment.CreateBy = tmpLogUser;
                recPayment.CreateDate = DateTime.Now;
                recPayment.EditBy = tmpLogUser;
                recPayment.EditDate = DateTime.Now;
                recPayment.Stamp = 0;
                
                recPayment.AcCompanyID = tmpAcCompanyID;
                recPayment.AcLocationID = request.CustomerRefundNote.DocumentHeader.AcLocationID;
                recPayment.AccountNoPayment = tmpBillPaymentMethod[0].AccountNoPayment;
                recPayment.AccountNoBankCharge = tmpBillPaymentMethod[0].AccountNoBankCharge;
                // Department and job are copied from the header, which took them from the company
                // settings.
                recPayment.AcAccountDepartmentID = recHeader.AcAccountDepartmentID;
                recPayment.AcAccountJobID = recHeader.AcAccountJobID;
                // New payments start unvoided, without a payment date and unmatched.
                recPayment.IsPaymentVoid = "N";
                recPayment.PaymentDate = null;
                recPayment.PaymentVoidDate = null;
                recPayment.MatchIsActive = "N";
                recPayment.MatchType = String.Empty;
                recPayment.MatchDocumentNo = String.Empty;
                recPayment.MatchItemNo = 0;

                recPayment.ItemLocalPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                recPayment.ItemCurrencyPaymentAmount = detRow.ItemCurrencyPaymentAmount;
                #endregion
                recPaymentList.Add(recPayment);
            } // rowDetDoc

            //DocDetail insert
            foreach (CustomerRefundNote.AcCusRefundNoteDSimple detRow in docDetails)
            {
                var recDetail = new CustomerRefundNote.AcCusRefundNoteD();
                var detRowSqlParam = new List<IDbDataParameter>();

                // INIT ATTRIBUTE
                var tmpDtlItem = new List<Acvw_AcStockCompany>();

                // The stock lookup is skipped only when the stock ID and the UOM are both empty
                // strings. Example: ID "" with UOM "PCS" is still looked up. A line that skips the
                // lookup gets a placeholder row instead, so the [0] reads below still have an
                // element.
                if (!(detRow.AcStockID == "" && detRow.AcStockUOMID == ""))
                {
                    // By default the stock is matched on company, stock ID and UOM. When
                    // IsUseAcStockCompanyIDForStockValidation is set, the request's AcStockID is
                    // matched as AcStockCompanyID and the UOM is not used in the query.
                    if (!request.CustomerRefundNote.DocumentHeader.IsUseAcStockCompanyIDForStockValidation)
                    {
                        detRowSqlParam.Clear();
                        detRowSqlParam.Add(Db.CreateParam("AcCompanyID", tmpAcCompanyID,
                                                        dbType: System.Data.DbType.String));
                        detRowSqlParam.Add(Db.CreateParam("AcStockID", detRow.AcStockID,
                                                        dbType: System.Data.DbType.String));
                        detRowSqlParam.Add(Db.CreateParam("AcStockUOMID", detRow.AcStockUOMID,
                                                        dbType: System.Data.DbType.String));

                        tmpDtlItem = Db.SqlList<Acvw_AcStockCompany>(@"
                                          SELECT AcStockID
                                                , AcStockUOMID
                                                , StockBarcode
                                                , AccountNoSales
                                                , AccountNoSalesReturn
                                                , AcEInvoiceItemTaxTypeID
                                                , AcEInvoiceItemClassificationID
                                          FROM Acvw_AcStockCompany
                                          WHERE AcCompanyID = @AcCompanyID
                                          AND AcStockID = @AcStockID
                                          AND AcStockUOMID = @AcStockUOMID ", detRowSqlParam);
                    }
                    else
                    {
                        var detRowSqlParam2 = new List<IDbDataParameter>()
                        {
                            Db.CreateParam("AcCompanyID", tmpAcCompanyID, dbType: System.Data.DbType.String),
                            Db.CreateParam("AcStockCompanyID", detRow.AcStockID, dbType: System.Data.DbType.String),
                        };

                        tmpDtlItem = Db.SqlList<Acvw_AcStockCompany>(@"
                                          SELECT AcStockID
                                                , AcStockUOMID
                                                , StockBarcode
                                                , AccountNoSales
                                                , AccountNoSalesReturn
                                                , AcEInvoiceItemTaxTypeID
                                                , AcEInvoiceItemClassificationID
                                          FROM Acvw_AcStockCompany
                                          WHERE AcCompanyID = @AcCompanyID
                                          AND AcStockCompanyID = @AcStockCompanyID ", detRowSqlParam2);
                    }

                    // A missing stock row registers a failure, and the Validate inside this block
                    // throws at once, naming the stock ID and UOM.
                    if (tmpDtlItem.Count == 0)
                    {
                        lookUpItem.RuleFor(r => r).Custom((r, context) =>
                        {
                            string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                            string errorMsg = string.Format("Stock not exists. Stock ID: {0}; UOM ID {1}", detRow.AcStockID, detRow.AcStockUOMID);
                            var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                        "RecordNotExists");
                            context.AddFailure(failure);
                        });

                        // Valaidte the request based on the rule above+
                        recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
                        if (!recHeaderValResult.IsValid)
                        {
                            throw recHeaderValResult.ToException();
                        }
                    }
                    else
                    {
                        // The first matching row's stock ID and UOM replace the values on this
                        // converted row. In AcStockCompanyID mode, the detail is therefore saved
                        // with the stock ID and UOM from the view.
                        detRow.AcStockID = tmpDtlItem[0].AcStockID;
                        detRow.AcStockUOMID = tmpDtlItem[0].AcStockUOMID;
                    }
                }
                else
                {
                    // Placeholder row for lines with no stock. The account and e-invoice fallbacks
                    // below read its fields.
                    tmpDtlItem.Add(new Acvw_AcStockCompany());
                }

                // Valaidte the request based on the rule above+
                recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
                if (!recHeaderValResult.IsValid)
                {
                    throw recHeaderValResult.ToException();
                }


                #region SP DETAIL
                // Each detail gets a new GUID key, and its ItemNo also becomes the display
                // sequence.
                recDetail.AcCusRefundNoteDID = Guid.NewGuid().ToString();
                recDetail.AcCusRefundNoteMID = request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID;
                recDetail.ItemNo = detRow.ItemNo;
                recDetail.ItemDisplaySeq = detRow.ItemNo;
                recDetail.AcCompanyID = tmpAcCompanyID;
                recDetail.AcStockID = detRow.AcStockID;
                recDetail.AcStockUOMID = detRow.AcStockUOMID;
                recDetail.ItemUnitPrice = detRow.ItemUnitPrice;
                recDetail.ItemQuantity = detRow.ItemQuantity;
                recDetail.ItemGrossTotal = detRow.ItemGrossTotal;
                recDetail.ItemDiscountType = detRow.ItemDiscountAmount.ToString();
                recDetail.ItemDiscountAmount = detRow.ItemDiscountAmount;
                recDetail.ItemTotalPrice = detRow.ItemTotalPrice;
                // Rate 1, so each local amount equals the document-currency amount.
                recDetail.ItemCurrencyRate = 1;
                recDetail.ItemLocalGrossTotal = detRow.ItemGrossTotal;
                recDetail.ItemLocalDiscountAmount = detRow.ItemDiscountAmount;
                recDetail.ItemLocalTotalPrice = detRow.ItemTotalPrice;
                recDetail.ItemRemark1 = detRow.ItemRemark1;
                recDetail.ItemRemark2 = "";
                recDetail.MatchIsActive = "N";
                recDetail.MatchType = "";
                recDetail.MatchDocumentNo = "";
                recDetail.MatchItemNo = 0;
                recDetail.CreateBy = tmpLogUser;
                recDetail.CreateDate = DateTime.Now;
                recDetail.EditBy = tmpLogUser;
                recDetail.EditDate = DateTime.Now;
                recDetail.Stamp = 0;

                // Blank tax code, 0% GST and GST-inclusive "Y". Every with-GST, without-GST and
                // local variant receives the same request value.
                recDetail.AcTaxID = "";
                recDetail.ItemIsGSTInclusive = "Y";
                recDetail.ItemIsCapitalGoods = "N";
                recDetail.ItemGSTPercent = 0;
                recDetail.ItemUnitPriceInput = detRow.ItemUnitPrice;
                recDetail.ItemUnitPriceWithGST = detRow.ItemUnitPrice;
                recDetail.ItemUnitPriceWithoutGST = detRow.ItemUnitPrice;
                recDetail.ItemGrossTotalWithGST = detRow.ItemGrossTotal;
                recDetail.ItemGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDetail.ItemDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDetail.ItemDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDetail.ItemTotalPriceWithGST = detRow.ItemTotalPrice;
                recDetail.ItemTotalPriceWithoutGST = detRow.ItemTotalPrice;
                recDetail.ItemGSTAmount = 0;
                recDetail.ItemLocalGSTAmount = 0;
                recDetail.ItemLocalGrossTotalWithGST = detRow.ItemGrossTotal;
                recDetail.ItemLocalGrossTotalWithoutGST = detRow.ItemGrossTotal;
                recDetail.ItemLocalDiscountAmountWithGST = detRow.ItemDiscountAmount;
                recDetail.ItemLocalDiscountAmountWithoutGST = detRow.ItemDiscountAmount;
                recDetail.ItemLocalTotalPriceWithGST = detRow.ItemTotalPrice;
                recDetail.ItemLocalTotalPriceWithoutGST = detRow.ItemTotalPrice;

                // The revenue account depends on the sign of the quantity. A negative quantity
                // uses the sales-return account; zero or positive uses the sales account. A
                // non-empty account on the stock row wins; otherwise the company default is used.
                // Example: quantity -2 with an empty stock return account uses the settings
                // AccountNoSalesReturn.
                if (detRow.ItemQuantity < 0)
                {
                    if (!String.IsNullOrEmpty(tmpDtlItem[0].AccountNoSalesReturn))
                    {
                        recDetail.AccountNoItem = tmpDtlItem[0].AccountNoSalesReturn;
                    }
                    else
                    {
                        recDetail.AccountNoItem = tmpCompanySystemSetting[0].AccountNoSalesReturn;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(tmpDtlItem[0].AccountNoSales))
                    {
                        recDetail.AccountNoItem = tmpDtlItem[0].AccountNoSales;
                    }
                    else
                    {
                        recDetail.AccountNoItem = tmpCompanySystemSetting[0].AccountNoSales;
                    }
                }
                // GST account, department and job come from the company settings for every detail
                // row.
                recDetail.AccountNoGST = tmpCompanySystemSetting[0].AccountNoGSTOutputControl;
                recDetail.AcAccountDepartmentID = tmpCompanySystemSetting[0].AcAccountDepartmentID;
                recDetail.AcAccountJobID = tmpCompanySystemSetting[0].AcAccountJobID;
                recDetail.AcTariffID = "";
                recDetail.StockBarcode = tmpDtlItem[0].StockBarcode;
                recDetail.ItemRemark3 = "";
                // The e-invoice description is the first remark cut to 300 characters. Example: a
                // 350-character remark keeps its first 300.
                var lEInvoiceItemDescription = detRow.ItemRemark1;
                recDetail.EInvoiceItemDescription = lEInvoiceItemDescription.Length <= 300 ? lEInvoiceItemDescription : lEInvoiceItemDescription.Substring(0, 300);
                // E-invoice line amounts use the without-GST values with a zero tax rate and zero
                // tax amount.
                recDetail.EInvoiceItemUnitPrice = recDetail.ItemUnitPriceWithoutGST;
                recDetail.EInvoiceItemTaxRate = 0;
                recDetail.EInvoiceItemTaxAmount = 0;
                recDetail.EInvoiceItemSubTotal = recDetail.ItemGrossTotalWithoutGST;
                recDetail.EInvoiceItemTotalExcludingTax = recDetail.ItemTotalPriceWithoutGST;
                recDetail.EInvoiceItemQuantity = detRow.ItemQuantity;
                // The e-invoice measurement is the UOM cut to 5 characters, for example "CARTON"
                // becomes "CARTO". It is read after the lookup, so it uses the UOM taken from the
                // matched stock row.
                var lUOM = detRow.AcStockUOMID;
                recDetail.EInvoiceItemMeasurement = lUOM.Length <= 5 ? lUOM : lUOM.Substring(0, 5);
                recDetail.EInvoiceItemDiscountAmount = detRow.ItemDiscountAmount;
                // Tax type and classification come from the stock row when it has them, then from
                // the request line, then from fixed codes.
                recDetail.AcEInvoiceItemTaxTypeID = (tmpDtlItem != null ? tmpDtlItem.FirstOrDefault()?.AcEInvoiceItemTaxTypeID : null) ?? detRow?.AcEInvoiceItemTaxTypeID ?? "06"; //06 - Not applicable
                recDetail.AcEInvoiceItemClassificationID = (tmpDtlItem != null ? tmpDtlItem.FirstOrDefault()?.AcEInvoiceItemClassificationID : null) ?? detRow?.AcEInvoiceItemClassificationID ?? "022"; //022 - Others

                #endregion
                recDetailList.Add(recDetail);
            } // rowDetDoc

            // OTHERS
            recHeader.DocumentPaymentCurrencyAmount = 0;

            // The payment total sums the payment rows and stays 0 when there are none.
            if (recPaymentList.Count > 0)
            {
                recHeader.DocumentPaymentCurrencyAmount = recPaymentList.Sum(item => item.ItemCurrencyPaymentAmount);
            }

            // The document payment amount equals the currency amount because the rate is 1.
            recHeader.DocumentPaymentAmount = recHeader.DocumentPaymentCurrencyAmount;

            // The payments must equal the final amount exactly. Example: a final of 149.98 with
            // payments of 150.00 fails, and both values appear to two decimals. With no payments,
            // this check passes only when the final amount is 0.
            if (recHeader.DocumentPaymentCurrencyAmount != recHeader.DocumentFinalAmount)
            {
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("IsExists");
                    string errorMsg = string.Format("Total payment amount should matched Document Total Amount. Total Payment Amount: {0:n2}; Document Total Amount: {1:n2}",
                                                            recHeader.DocumentPaymentCurrencyAmount, recHeader.DocumentFinalAmount);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "PaymentAmountNotMatchDocumentTotalAmount");
                    context.AddFailure(failure);
                });
            }

            // Valaidte the request based on the rule above+
            recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
            if (!recHeaderValResult.IsValid)
            {
                throw recHeaderValResult.ToException();
            }

            // Header, details and payments are written in one transaction, so a failed insert
            // rolls all of them back.
            var transaction = Db.OpenTransaction();

            try
            {
                // With references: false, only each row's own columns are saved, not OrmLite
                // reference properties. Details and payments are saved explicitly after the
                // header.
                Db.Save(recHeader, references: false);
                foreach (var recData in recDetailList)
                {
                    Db.Save(recData, references: false);
                }

                foreach (var recData in recPaymentList)
                {
                    Db.Save(recData, references: false);
                }

                transaction.Commit();
            }
            catch (System.Exception ex)
            {
                // After the rollback, the database error becomes a validation failure. The
                // always-failing rule makes the Validate below throw, so a failed save never
                // reaches posting.
                transaction.Rollback();

                // Validate the request based on the rule above
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving");
                    // The message shows the note number, two line breaks and then the exception
                    // message.
                    string errorMsg = string.Format("Document failed to save. Document Number: {0}{1}{1}{2}",
                        request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "DocumentSaving");
                    context.AddFailure(failure);
                });

                recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
                if (!recHeaderValResult.IsValid)
                {
                    throw recHeaderValResult.ToException();
                }                
            }

            // Holds the name of the step in progress, so a failure message says which posting step
            // failed.
            var strPostingSteps = "";
            // Posting runs after the commit and outside the transaction, one step at a time in
            // this order. If a step throws, the saved document and the effects of earlier steps
            // remain, and the later steps do not run.
            try
            {
                strPostingSteps = "Posting State";
                var sqlObjPostingState = Db.CreateCommand();
                // The first call resets the note's posting state with the 'RESET' argument before
                // the other posting procedures run.
                sqlObjPostingState.CommandText = @"EXEC dbo.pfPostCusRefundNotePostingState @DocumentNumber, 'RESET'";
                sqlObjPostingState.CommandType = CommandType.Text;
                // Each procedure receives the number from the converted header, which is the same
                // key saved above.
                sqlObjPostingState.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingState.ExecNonQuery();

                strPostingSteps = "Posting GST";
                var sqlObjPostingGST = Db.CreateCommand();
                sqlObjPostingGST.CommandText = @"EXEC dbo.pfPostCusRefundNoteGST @DocumentNumber";
                sqlObjPostingGST.CommandType = CommandType.Text;
                sqlObjPostingGST.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingGST.ExecNonQuery();

                strPostingSteps = "Posting Account";
                var sqlObjPostingAccount = Db.CreateCommand();
                sqlObjPostingAccount.CommandText = @"EXEC dbo.pfPostCusRefundNoteAccount @DocumentNumber";
                sqlObjPostingAccount.CommandType = CommandType.Text;
                sqlObjPostingAccount.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingAccount.ExecNonQuery();

                strPostingSteps = "Posting E-Invoice";
                var sqlObjPostingEInvoice = Db.CreateCommand();
                sqlObjPostingEInvoice.CommandText = @"EXEC dbo.pfPostCusRefundNoteEInvoice @DocumentNumber";
                sqlObjPostingEInvoice.CommandType = CommandType.Text;
                sqlObjPostingEInvoice.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingEInvoice.ExecuteNonQuery();

                strPostingSteps = "Posting Member Point";
                var sqlObjPostingMemberPoint = Db.CreateCommand();
                sqlObjPostingMemberPoint.CommandText = @"EXEC dbo.pfPostCusRefundNoteMemberPoint @DocumentNumber";
                sqlObjPostingMemberPoint.CommandType = CommandType.Text;
                sqlObjPostingMemberPoint.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingMemberPoint.ExecNonQuery();

                strPostingSteps = "Posting Stock";
                var sqlObjPostingStock = Db.CreateCommand();
                sqlObjPostingStock.CommandText = @"EXEC dbo.pfPostCusRefundNoteStock @DocumentNumber";
                sqlObjPostingStock.CommandType = CommandType.Text;
                sqlObjPostingStock.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingStock.ExecNonQuery();

                strPostingSteps = "Posting Stock AUTO BOM";
                var sqlObjPostingStockAutoBOM = Db.CreateCommand();
                sqlObjPostingStockAutoBOM.CommandText = @"EXEC dbo.pfPostCusRefundNoteStockAutoBOM @DocumentNumber";
                sqlObjPostingStockAutoBOM.CommandType = CommandType.Text;
                sqlObjPostingStockAutoBOM.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusRefundNoteMID));
                sqlObjPostingStockAutoBOM.ExecNonQuery();
            }
            catch (System.Exception ex)
            {
                // Validate the request based on the rule above
                lookUpItem.RuleFor(r => r).Custom((r, context) =>
                {
                    // Example message: "Document failed to post at [Posting Stock]. Document
                    // Number: " with the note number, then two line breaks and the exception text.
                    string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting");
                    string errorMsg = string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps,
                        request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMsg, request.CustomerRefundNote.DocumentHeader.AcCusRefundNoteMID,
                                                                "DocumentPosting");
                    context.AddFailure(failure);
                });

                recHeaderValResult = lookUpItem.Validate(request.CustomerRefundNote);
                if (!recHeaderValResult.IsValid)
                {
                    throw recHeaderValResult.ToException();
                }
            }

            #region SELECT DETAIL

            // The response is re-read from the database after posting, so it shows stored and
            // posted values rather than the request's.
            var response = new CreateCustomerRefundNoteSimpleResponse();
            var detResult = new CustomerRefundNoteSimple();
            // The header is read from the Acvw_AcCusRefundNoteM view by note number.
            var selectSql = @"
SELECT a.* FROM Acvw_AcCusRefundNoteM a
WHERE a.AcCusRefundNoteMID = @AcCusRefundNoteMID
";

            detResult.DocumentHeader =
                Db.Single<CustomerRefundNote.AcCusRefundNoteMSimple>(selectSql,
                                                                   new
                                                                   {
                                                                       AcCusRefundNoteMID = docHeader.AcCusRefundNoteMID
                                                                   });

            // Details and payments are selected by note number and sorted by ItemNo before
            // returning.
            detResult.DocumentDetails = Db.Select<CustomerRefundNote.AcCusRefundNoteDSimple>(o => o.AcCusRefundNoteMID == docHeader.AcCusRefundNoteMID).OrderBy(p => p.ItemNo).ToList();

            detResult.DocumentPaymentDetails = Db.Select<CustomerRefundNote.AcCusRefundNotePaySimple>(o => o.AcCusRefundNoteMID == docHeader.AcCusRefundNoteMID).OrderBy(p => p.ItemNo).ToList();

            response.CustomerRefundNote = detResult;
            #endregion

            return response;
        }
    }
}
