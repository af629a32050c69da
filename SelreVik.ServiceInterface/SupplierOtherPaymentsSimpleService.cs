/*
 * Reads and saves AP other-payment documents, each made of a header, item rows and payment-method
 * rows, all keyed by AcSupPaymentMID. Get fetches one document by ID, the first header of a
 * company and supplier page, or every ID in DocumentList, and builds each document from three
 * stored procedures. Post first checks the header's references against the database. It then fills
 * in defaults and numbering, inserts the header, items and payments, advances the sequence
 * counters and, when asked, runs the posting slips. A save failure is reported as a DocumentSaving
 * validation failure; a posting failure triggers a commit attempt, marks the document PX and is
 * reported as a DocumentPosting failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Data;
using System.Globalization;
using SmartAccLibrary;
using ServiceStack.FluentValidation;
using ServiceStack.Logging;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation.Validators;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class SupplierOtherPaymentsSimpleService : Service
    {
        //Page count for retrieving multiple records
        const int PageCount = 20;

        public SupplierOtherPaymentsSimpleService()
        {
        }

        /// <summary>
        /// Returns one SupplierOtherPaymentSimple when DocumentList is null or empty, and a List of
        /// them when it has entries, so callers must handle both shapes. Every branch that finds no
        /// header returns an empty SupplierOtherPaymentSimple instead of null.
        /// </summary>
        public object Get(SupplierOtherPaymentsSimple request)
        {

            // Header list plus item and payment lookups keyed by AcSupPaymentMID; indexing a
            // lookup with a key that has no rows gives an empty sequence, so a header without
            // items or payments still yields empty lists.
            List<AcSupOtherPaymentMSimple> orders;
            ILookup<string, AcSupOtherPaymentDSimple> orderDetailsLookup;
            ILookup<string, AcSupOtherPaymentPaySimple> orderPaymentDetailsLookup;

            // Get Single Document Only
            if ((request.DocumentList == null) || (request.DocumentList.Count() == 0))
            {
                // With an ID, fetches exactly that document's header, items and payments.
                if (!string.IsNullOrEmpty(request.AcSupPaymentMID))
                { 
                    orders = Db.SqlList<AcSupOtherPaymentMSimple>("EXEC dbo.pfapi60021OtherPaySupPaymentInfo_HD @AcSupPaymentMID ",new { request.AcSupPaymentMID}); //Stored Procedure
                    orderDetailsLookup = Db.SqlList<AcSupOtherPaymentDSimple>("EXEC dbo.pfapi60022OtherPaySupPaymentInfo_Item @AcSupPaymentMID ", new { request.AcSupPaymentMID}).ToLookup(o => o.AcSupPaymentMID);
                    orderPaymentDetailsLookup = Db.SqlList<AcSupOtherPaymentPaySimple>("EXEC dbo.pfapi60023OtherPaySupPaymentInfo_PAY @AcSupPaymentMID ", new { request.AcSupPaymentMID}).ToLookup(o => o.AcSupPaymentMID);
                }
                else
                {
                    // The paging procedure receives Page multiplied by PageCount, not a row
                    // offset; e.g. Page 3 sends 60 and a missing Page sends 20. Only the first
                    // header it returns is used below.
                    orders = Db.SqlList<AcSupOtherPaymentMSimple>("EXEC dbo.pfapi60021OtherPaySupPaymentInfo_HDPaging @AcCompanyID, @AcSupplierID, @AcCurrencyID, @DocKey,@Page", new {
                        request.AcCompanyID,
                        request.AcSupplierID,
                        request.AcCurrencyID,
                        request.DocKey,
                        Page = (request.Page ?? 1) * PageCount
                    }); //Stored Procedure
                    // In this branch items and payments are requested with an empty ID, and the
                    // first header's rows are then picked out of these lookups by that header's
                    // own AcSupPaymentMID.
                    orderDetailsLookup = Db.SqlList<AcSupOtherPaymentDSimple>("EXEC dbo.pfapi60022OtherPaySupPaymentInfo_Item @AcSupPaymentMID ", new { AcSupPaymentMID = "" }).ToLookup(o => o.AcSupPaymentMID);
                    orderPaymentDetailsLookup = Db.SqlList<AcSupOtherPaymentPaySimple>("EXEC dbo.pfapi60023OtherPaySupPaymentInfo_PAY @AcSupPaymentMID", new { AcSupPaymentMID = "" }).ToLookup(o => o.AcSupPaymentMID);
                }

                // Only the first header is answered, with its items and payments taken from the
                // lookups.
                if (orders.Count > 0)
                {
                    return new SupplierOtherPaymentSimple()
                    {
                        DocumentHeader = orders[0],
                        DocumentDetails = orderDetailsLookup[orders[0].AcSupPaymentMID].ToList(),
                        DocumentPaymentDetails = orderPaymentDetailsLookup[orders[0].AcSupPaymentMID].ToList()
                    };
                }
                else
                {
                    return new SupplierOtherPaymentSimple();
                }
            }

            // Get Multiple Doc from list
            var apPayments = new List<SupplierOtherPaymentSimple>();

            // Each listed ID costs three procedure calls, and IDs that return no header are left
            // out, so the result can be shorter than DocumentList.
            foreach (var doc in request.DocumentList)
            {
                orders = Db.SqlList<AcSupOtherPaymentMSimple>("EXEC dbo.pfapi60021OtherPaySupPaymentInfo_HD @AcSupPaymentMID ", new { doc.AcSupPaymentMID }); //Stored Procedure
                orderDetailsLookup = Db.SqlList<AcSupOtherPaymentDSimple>("EXEC dbo.pfapi60022OtherPaySupPaymentInfo_Item @AcSupPaymentMID ", new { AcSupPaymentMID = doc.AcSupPaymentMID }).ToLookup(o => o.AcSupPaymentMID);
                orderPaymentDetailsLookup = Db.SqlList<AcSupOtherPaymentPaySimple>("EXEC dbo.pfapi60023OtherPaySupPaymentInfo_PAY @AcSupPaymentMID ", new { AcSupPaymentMID = doc.AcSupPaymentMID }).ToLookup(o => o.AcSupPaymentMID);

                if (orders.Count > 0)
                {
                    apPayments.Add(new SupplierOtherPaymentSimple()
                    {
                        DocumentHeader = orders[0],
                        DocumentDetails = orderDetailsLookup[orders[0].AcSupPaymentMID].ToList(),
                        DocumentPaymentDetails = orderPaymentDetailsLookup[orders[0].AcSupPaymentMID].ToList()
                    });
                }
            }

            // An empty result list is turned into one empty document object, not an empty array.
            if (apPayments.Count > 0)
                return apPayments;

            return new SupplierOtherPaymentSimple();
        }

        /// <summary>
        /// Saves one other-payment document and optionally posts it. All validation runs against
        /// the database before anything is written, and saving and posting happen only when
        /// HasDocument is true. Numbering is shared through SmaCtl.IntSeq, which is read, advanced
        /// and written back here, and through longId and longIdInc, which hand out IntSeq values to
        /// the header, then the items, then the payments.
        /// </summary>
        public object Post(SupplierOtherPaymentsSimple request)
        {
            var docHeader = request.DocumentHeader;
            var validators = new List<AbstractValidator<SupplierOtherPaymentSimple>>() { };

            //Check for new or existing record
            var blnIsNew = string.IsNullOrEmpty(docHeader.AcSupPaymentMID) || docHeader.AcSupPaymentMID == "Auto Assign";
            string s_paymentType = "OP";

            //Validation for duplicate record and foreign keys
            if (blnIsNew)
            {
                // New documents carry the placeholder until a real number is built further down.
                docHeader.AcSupPaymentMID = "Auto Assign";
            }
            else
            {
                // For an edit, counts rows with this ID that are already posted (Posted = 'Y');
                // the failure callback reports RecordExists with the payment number.
                validators.Add(new RequestDocumentExistsValidator<SupplierOtherPaymentSimple>(
                    docHeader.AcSupPaymentMID,
                    "SELECT COUNT(*) FROM AcSupPaymentM WHERE AcSupPaymentMID = @AcSupPaymentMID AND Posted = 'Y'", new { docHeader.AcSupPaymentMID },
                    "AcSupPaymentMID",
                    (r, context) =>
                    {
                        var failure = new ValidationFailure(
                            context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                            string.Format("Record already exists. Payment Number: {0}", docHeader.AcSupPaymentMID),
                            docHeader.AcSupPaymentMID,
                            errorCode: "RecordExists");
                        context.AddFailure(failure);
                    }));
            }

            // The location check is registered in every case, while the supplier check below is
            // added only when a supplier ID is given.
            validators.Add(new RequestDocumentExistsValidator<SupplierOtherPaymentSimple>(
                docHeader.AcLocationID,
                "SELECT COUNT(AcLocationID) FROM AcLocation WHERE AcLocationID = @AcLocationID", new { docHeader.AcLocationID },
                "AcLocationID",
                (r, context) =>
                {
                    var failure = new ValidationFailure(
                        context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                        string.Format("Location not exists. Location ID: {0}", docHeader.AcLocationID),
                        docHeader.AcSupPaymentMID,
                        errorCode: "RecordNotExists");
                    context.AddFailure(failure);
                }));

            if (!string.IsNullOrEmpty(docHeader.AcSupplierID))
            {
                validators.Add(new RequestDocumentExistsValidator<SupplierOtherPaymentSimple>(
                docHeader.AcSupplierID,
                "SELECT COUNT(AcSupplierID) FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new {docHeader.AcSupplierID},
                "AcSupplierID",
                (r, context) =>
                {
                    var failure = new ValidationFailure(
                        context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                        string.Format("Supplier not exists. Supplier ID: {0}", docHeader.AcSupplierID),
                        docHeader.AcSupPaymentMID,
                        errorCode: "RecordNotExists");
                    context.AddFailure(failure);
                }));
            }

            var accountNumbers = new List<string>();
            var missingAccounts = new List<string>();

            if (docHeader.DocumentDetails != null)
            {
                // Collects every item's AccountNoItem, duplicates included, and checks them all
                // with one IN query against the chart of accounts.
                accountNumbers = docHeader.DocumentDetails.Select(det => det.AccountNoItem).ToList();

                validators.Add(new ModelObjectGroupExistsValidator<SupplierOtherPaymentSimple, string>(
                accountNumbers,
                "SELECT AccountNo FROM AcAccountChart WHERE AccountNo IN @AccountNoItem", new { AccountNoItem = accountNumbers },
                (a) =>
                {
                    return a.AccountNo;
                },
                (a) =>
                {
                    return a;
                },
                true,
                (o, s) =>
                {
                    // Called per requested number with the numbers found in the database; e.g.
                    // items A1, A2 and A3 with only A1 and A3 in AcAccountChart leave
                    // missingAccounts as A2, which the failure message lists joined by commas.
                    if (!o.Contains(s))
                    {
                        missingAccounts.Add(s);
                    }
                },
                (r, context) =>
                {
                    var failure = new ValidationFailure(
                        context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                        string.Format("Item details not found for Account Item No: {0}", String.Join(", ", missingAccounts)),
                        docHeader.AcSupPaymentMID,
                        errorCode: "RecordNotExists");
                    context.AddFailure(failure);
                }));
            }

            if (docHeader.DocumentPaymentDetails != null)
            {
                // One existence check against AcBillPaymentMethod is added for each payment row.
                foreach (var detRow in docHeader.DocumentPaymentDetails)
                {
                    validators.Add(new RequestDocumentExistsValidator<SupplierOtherPaymentSimple>(
                            detRow.AcBillPaymentMethodID,
                            "SELECT COUNT(AcBillPaymentMethodID) FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new { detRow.AcBillPaymentMethodID },
                            "AcBillPaymentMethodID",
                            (r, context) =>
                            {
                                var failure = new ValidationFailure(
                                    context.ParentContext.PropertyChain.BuildPropertyName("IsExists"),
                                    string.Format("Bill Payment Method ID not exists. Bill Payment Method ID: {0}", detRow.AcBillPaymentMethodID),
                                    docHeader.AcSupPaymentMID,
                                    errorCode: "RecordNotExists");
                                context.AddFailure(failure);
                            }));
                }
            }
            // All collected checks run here, before any write; the model passed in is a blank
            // instance, so the checks rely only on the values captured in their queries and
            // callbacks.
            this.Validate(new SupplierOtherPaymentSimple(), validators);

            //Saving of document
            var recHeader = new AcSupPaymentM();
            // Holds the name of the posting step about to run, so a posting failure message can
            // say where it stopped.
            var strPostingSteps = "";
            // Keeps a posting failure instead of rethrowing it, so the saved document can be
            // recovered and reported after the try block.
            Exception postingException = null;

            try
            {
                // Nothing is saved unless HasDocument is true; otherwise the method goes straight
                // on to the success response.
                if (request.DocumentHeader.HasDocument == true)
                {
                    // Missing audit fields default to SysAdmin and the server clock, with dates as
                    // dd/MM/yyyy and times as 12-hour hh:mm:ss.
                    if (string.IsNullOrEmpty(docHeader.CreateUserID)) { docHeader.CreateUserID = "SysAdmin"; }
                    if (string.IsNullOrEmpty(docHeader.CreateDate)) { docHeader.CreateDate = MelsaRexConfig.ServerDateTimeNow.ToString("dd/MM/yyyy", DateTimeFormatInfo.InvariantInfo); }
                    if (string.IsNullOrEmpty(docHeader.CreateTime)) { docHeader.CreateTime = MelsaRexConfig.ServerDateTimeNow.ToString("hh:mm:ss", DateTimeFormatInfo.InvariantInfo); }
                    if (string.IsNullOrEmpty(docHeader.EditUserID)) { docHeader.EditUserID = "SysAdmin"; }
                    if (string.IsNullOrEmpty(docHeader.EditDate)) { docHeader.EditDate = MelsaRexConfig.ServerDateTimeNow.ToString("dd/MM/yyyy", DateTimeFormatInfo.InvariantInfo); }
                    if (string.IsNullOrEmpty(docHeader.EditTime)) { docHeader.EditTime = MelsaRexConfig.ServerDateTimeNow.ToString("hh:mm:ss", DateTimeFormatInfo.InvariantInfo); }

                    // C0010 is used unless an AcAccountAssignForm row with ID APTRADE supplies its
                    // AcDocNo.
                    var ac_account_id_ap_trade = "C0010";
                    var acAssetTrade = Db.SingleById<AcAccountAssignForm>("APTRADE");
                    if (acAssetTrade != null)
                    {
                        ac_account_id_ap_trade = acAssetTrade.AcDocNo;
                    }

                    var fluctAccountMain = new AcAccountChart();
                    var s_fluct_account_main = "";
                    var currencyRateFluct = 0m;
                    var payAccountMain = new AcAccountChart();
                    var s_pay_account_main = "";
                    var currencyRatePayAccount = 0m;

                    var otherModule = "Accounts";
                    var tranType = "APOPAYMENT";
                    var dataSchemeVersionID = "";

                    // Control settings come from the oldest SmaCtl row by EntryTimeStamp, and the
                    // currency is the one flagged DefaultEntry = 'Y'.
                    var smaCtl = Db.Single<SmaCtl>("SELECT TOP 1 * FROM SmaCtl Order by EntryTimeStamp ");
                    var mgmtAccount = Db.Single<AcMgmtAccount>("SELECT TOP 1 AcMgmtAccountID FROM AcMgmtAccount");
                    var currency = Db.Single<AcCurrency>("SELECT a.AcCurrencyID,b.[Description] AS UOM, a.LocalExchRate, a.DecimalInExchTrans,a.DecimalInExchAmt,a.DecimalInQty,a.DecimalInUnitCost,a.DefaultFluctAcctID,a.DefaultPayAcctID,a.DefaultAPCurrencyFluctAcctID,a.DefaultAPCurrencyPayAcctID FROM AcCurrency a LEFT OUTER JOIN AcCurrencyUOM b ON a.UnitOfMeasureId = b.UnitOfMeasureID WHERE DefaultEntry = 'Y'");
                    var supplier = Db.Single<AcSupplier>("SELECT AcSupplierID,AcTermID,AcCurrencyID,DefaultExpAcctID FROM AcSupplier WHERE AcSupplierID = @AcSupplierID", new { docHeader.AcSupplierID });
                    // An unknown or missing supplier falls back to a blank record with term 30days
                    // and currency RM, so the term lookup below still has a key.
                    if (supplier == null)
                    {
                        supplier = new AcSupplier();
                        supplier.AcTermID = "30days";
                        supplier.AcCurrencyID = "RM";
                    }
                    var term = Db.SingleById<AcTerm>(supplier.AcTermID);
                    var defaultLocation = Db.Single<AcLocation>("SELECT AcLocationID FROM AcLocation");

                    var userCtl = new SmaUserFormAutoIDCtl();
                    var seriesCode = "";

                    // Add mode sets the document number, header defaults and one of two numbering
                    // routes on the still-blank recHeader; those recHeader values are carried over
                    // when recHeader is rebuilt further down.
                    if (blnIsNew) //Add Mode
                    {
                        dataSchemeVersionID = smaCtl.DataSchemeVersionID;

                        userCtl.Module = "Account";
                        userCtl.DocPrefixID = "ACCPMT";
                        userCtl.FormName = "frmAccAPOPayment";
                        userCtl.TransTypeDesc = "AP Other Payment";
                        userCtl.LastNo = 1;

                        // Builds a provisional number from the prefix AP, LastNo padded to four
                        // digits, a dash and the client month and two-digit year, e.g.
                        // AP0001-MMyy; LastNo is always 1 here.
                        docHeader.AcSupPaymentMID = string.Format("{0}{1:d4}-{2}", "AP", userCtl.LastNo, MelsaRexConfig.ClientDateTimeNow.ToString("MMyy", DateTimeFormatInfo.InvariantInfo));
                        // YourDocNo is MMyy followed by LastNo without padding, e.g. MMyy1.
                        docHeader.YourDocNo = MelsaRexConfig.ClientDateTimeNow.ToString("MMyy", DateTimeFormatInfo.InvariantInfo) + userCtl.LastNo;
                        docHeader.AcMgmtAccountID = mgmtAccount.AcMgmtAccountID;
                        // An empty location takes the AcLocationID of the first AcLocation row
                        // returned.
                        if (string.IsNullOrEmpty(docHeader.AcLocationID)) { docHeader.AcLocationID = defaultLocation.AcLocationID; }
                        docHeader.AcLocationRefCode = docHeader.AcLocationID;
                        docHeader.DataSchemeVersionID = dataSchemeVersionID;
                        docHeader.AcSupPaymentMID2 = docHeader.AcSupPaymentMID;
                        docHeader.PaymentType = s_paymentType;
                        docHeader.PrintCount = 0;
                        docHeader.DocCurrencyRateToSGD = 1m;
                        docHeader.ItemCurrencyRateToSGD = 1m;
                        docHeader.PaymentCurrencyRateToSGD = 1m;
                        docHeader.PayeeType = "S";
                        // The payee is always a supplier, coded with the supplier ID, or Unknown
                        // when none is given.
                        docHeader.PayeeTypeCode = !string.IsNullOrEmpty(docHeader.AcSupplierID) ? docHeader.AcSupplierID : "Unknown";

                        // Takes the oldest unused (Status N) random reference code for this form,
                        // if there is one.
                        var smaRandomCode = Db.Single<SmaRandomCode>("SELECT TOP 1 RefCode FROM SmaRandomCode WHERE FormName = @FormName AND Status = 'N' ORDER BY EntryTimeStamp", new { userCtl.FormName });

                        // With automatic numbering on and a free random code, the header keeps
                        // that RefCode with DocumentAddNewStatus 0; otherwise it gets
                        // DocumentStatus 1 and the form usage is recorded for the provisional
                        // number.
                        if ((smaCtl.AutoNoOfDigit > 0) && (smaRandomCode != null))
                        {
                            recHeader.DocumentAddNewStatus = 0;
                            recHeader.RefCode = smaRandomCode.RefCode;
                        }
                        else
                        {
                            recHeader.DocumentStatus = 1;
                            UpdateAcRefDocNoFormUsage(Db, docHeader.AcSupPaymentMID, userCtl.Module, userCtl.DocPrefixID, userCtl.FormName, userCtl.TransTypeDesc, userCtl.LastNo);
                        }
                        if (smaCtl.AutoNoOfDigit == 0)
                        {
                            seriesCode = smaCtl.ManualDocSeriesCode;
                        }
                    }
                    else //Edit Mode
                    {
                        // Edit mode reloads the stored header to keep its DataSchemeVersionID and
                        // AcSupPaymentMID2.
                        recHeader = Db.Single<AcSupPaymentM>("SELECT * FROM AcSupPaymentM WHERE AcSupPaymentMID = @AcSupPaymentMID", new { docHeader.AcSupPaymentMID });
                        dataSchemeVersionID = recHeader.DataSchemeVersionID;
                        docHeader.AcSupPaymentMID2 = recHeader.AcSupPaymentMID2;
                    }

                    //open connection for transaction
                    var db = GetDbContext();

                    // Inserts below go through db from GetDbContext, while lookups and several
                    // updates use Db. In both modes the company and management account are
                    // reassigned, the CPA reference is cleared and its date set to the 1899 value
                    // used here for no date.
                    docHeader.AcCompanyID = request.AcCompanyID;
                    docHeader.AcMgmtAccountID = mgmtAccount.AcMgmtAccountID;
                    docHeader.AcSupPaymentMCPAID = string.Empty;
                    docHeader.AcSupPaymentMCPADate = new DateTime(1899, 1, 1);
                    // Maps the tax code to its description; codes not listed, null included, get
                    // Non-Applicable just like NA.
                    switch (docHeader.TaxType)
                    {
                        case "TX":
                            docHeader.TaxTypeDescription = "Local standard-rated supplies";
                            break;
                        case "TX-E43":
                            docHeader.TaxTypeDescription = "Exempted Supply (Sec.21.3)";
                            break;
                        case "TX-E44":
                            docHeader.TaxTypeDescription = "Out of scope (Sec.21.2)";
                            break;
                        case "OS":
                            docHeader.TaxTypeDescription = "Import of goods";
                            break;
                        case "IM":
                            docHeader.TaxTypeDescription = "Import of services";
                            break;
                        case "IP":
                            docHeader.TaxTypeDescription = "Import of service Relief";
                            break;
                        case "ES33":
                            docHeader.TaxTypeDescription = "Export of goods with local movement";
                            break;
                        case "ZP":
                            docHeader.TaxTypeDescription = "Tax on low value goods";
                            break;
                        case "ZS":
                            docHeader.TaxTypeDescription = "Local zero-rated suppplies";
                            break;
                        case "ZP1":
                            docHeader.TaxTypeDescription = "Sale of Investment (7A ITA)";
                            break;
                        case "NR":
                            docHeader.TaxTypeDescription = "Relief for non resident contractor";
                            break;
                        case "TX-N33":
                            docHeader.TaxTypeDescription = "Bad debt relief";
                            break;
                        case "TX-RE":
                            docHeader.TaxTypeDescription = "Input Tax Refund under section 41 ";
                            break;
                        case "NA":
                            docHeader.TaxTypeDescription = "Non-Applicable";
                            break;
                        default:
                            docHeader.TaxTypeDescription = "Non-Applicable";
                            break;
                    }
                    // ToRxObject builds a new header from docHeader, so in add mode the RefCode
                    // and status fields set on the earlier header are copied back from prevHeader.
                    var prevHeader = recHeader;
                    recHeader = Db.ToRxObject(docHeader);
                    if (blnIsNew)
                    {
                        recHeader.RefCode = prevHeader.RefCode;
                        recHeader.DocumentAddNewStatus = prevHeader.DocumentAddNewStatus;
                        recHeader.DocumentStatus = prevHeader.DocumentStatus;
                    }
                    // Ties the header to the numbering settings chosen above and to the supplier's
                    // term; the header is always written unposted and uncancelled.
                    recHeader.AcSupPaymentMID = docHeader.AcSupPaymentMID;
                    recHeader.Module = userCtl.Module;
                    recHeader.DocPrefixID = userCtl.DocPrefixID;
                    recHeader.FormName = userCtl.FormName;
                    recHeader.TransTypeDesc = userCtl.TransTypeDesc;
                    recHeader.LastNo = userCtl.LastNo;
                    recHeader.AcTermID = term.AcTermID;
                    recHeader.TransferToHistInd = "Y";
                    // Joins the document's own Date text with the server time as hh:mm tt, e.g.
                    // the date text followed by 03:15 PM.
                    recHeader.ReceivedDateTime = string.Format("{0} {1}", docHeader.Date, MelsaRexConfig.ServerDateTimeNow.ToString("hh:mm tt", DateTimeFormatInfo.InvariantInfo));
                    recHeader.Posted = "N";
                    recHeader.Cancelled = "N";
                    recHeader.PaymentTerm = term.Term;
                    recHeader.DataSchemeVersionID = dataSchemeVersionID;

                    //Tax
                    var wdctl = Db.Single<WdCtl>("SELECT * FROM WdCtl");
                    // Tax ID is the DefaultTaxID of the first WdCtl row.
                    recHeader.AcTaxID = wdctl.DefaultTaxID;

                    //Save Cords
                    recHeader.CordsID = docHeader.CordsId;
                    recHeader.CordsIDData = "";

                    // With control accounts on, the AP-specific fluctuation and pay accounts are
                    // used and both rates stay 0; otherwise the currency's general accounts are
                    // used, with its LocalExchRate for both rates.
                    if (smaCtl.ControlAccount == "Y")
                    {
                        s_fluct_account_main = currency.DefaultAPCurrencyFluctAcctID;
                        fluctAccountMain = GetAccountControl(currency.DefaultAPCurrencyFluctAcctID);
                        currencyRateFluct = 0m;

                        s_pay_account_main = currency.DefaultAPCurrencyPayAcctID;
                        payAccountMain = GetAccountControl(currency.DefaultAPCurrencyPayAcctID);
                    }
                    else
                    {
                        s_fluct_account_main = currency.DefaultFluctAcctID;
                        fluctAccountMain = GetAccountControl(currency.DefaultFluctAcctID);
                        currencyRateFluct = currency.LocalExchRate;

                        s_pay_account_main = currency.DefaultPayAcctID;
                        payAccountMain = GetAccountControl(currency.DefaultPayAcctID);
                        currencyRatePayAccount = currency.LocalExchRate;
                    }

                    recHeader.FluctAcctID = s_fluct_account_main;
                    recHeader.AcFluctAccount = fluctAccountMain.AccountNo;
                    recHeader.FluctCurrencyRate = currencyRateFluct;
                    recHeader.FluctAppliedBaseCurrencyRate = recHeader.FluctCurrencyRate;

                    recHeader.PayAcctID = s_pay_account_main;
                    recHeader.AcPayAccount = payAccountMain.AccountNo;
                    recHeader.PaymentCurrencyRate = currencyRatePayAccount;
                    recHeader.PaymentCurrencyRateToSGD = recHeader.PaymentCurrencyRate;

                    // 1 January 1899 stands for no date in these fields; posting later sets
                    // PostDate.
                    recHeader.AppliedDate = new DateTime(1899, 1, 1);
                    recHeader.OrigTransDate = new DateTime(1899, 1, 1);
                    recHeader.PostDate = new DateTime(1899, 1, 1);
                    recHeader.OrigTransDate = new DateTime(1899, 1, 1);
                    recHeader.Status = "PO";
                    recHeader.AcProFormaInvoiceMID = "";

                    // Next internal sequence is SmaCtl.IntSeq plus one, e.g. 100 becomes 101 for
                    // the header; the same value is written back to SmaCtl after the insert.
                    var longId = Convert.ToInt64(smaCtl.IntSeq) + 1;
                    recHeader.IntSeq = longId.ToString();
                    recHeader.BaseCurrencyRate = recHeader.DocCurrencyRateToSGD;
                    recHeader.PayeeName = docHeader.AcSupplierID;

                    // The header goes in before its items and payments, which carry its
                    // AcSupPaymentMID.
                    db.Insert(recHeader);

                    // With no Where clause, this writes the new IntSeq to every SmaCtl row.
                    Db.UpdateOnly(new SmaCtl
                    {
                        IntSeq = longId.ToString()
                    }, 
                    ev => ev.Update(p => p.IntSeq));

                    // Random numbering only. A header with a RefCode (null also passes this test)
                    // marks that code as used when the document is new. A header with an empty
                    // RefCode gets its number from GetNextRandomAutoIDCtlNo instead, and the
                    // stored Auto Assign row with the same RefCode has its ID fields, RefCode and
                    // status rewritten.
                    if (smaCtl.AutoNoOfDigit > 0)
                    {
                        if (recHeader.RefCode != string.Empty)
                        {
                            if (blnIsNew)
                                UpdateRandomCode(Db, recHeader.AcSupPaymentMID, userCtl.Module, userCtl.DocPrefixID, userCtl.FormName, userCtl.TransTypeDesc, recHeader.RefCode);
                        }
                        else
                        {
                            recHeader.DocumentStatus = (byte)0;
                            docHeader.AcSupPaymentMID = GetNextRandomAutoIDCtlNo(Db, userCtl.FormName, smaCtl.AutoNoOfDigit, recHeader, userCtl.Module, userCtl.DocPrefixID, userCtl.TransTypeDesc);
                            db.UpdateOnly(recHeader,
                                onlyFields: p => new { p.AcSupPaymentMID, p.AcSupPaymentMID2, p.RefCode, p.DocumentStatus },
                                where: p => p.AcSupPaymentMID == "Auto Assign" && p.RefCode == recHeader.RefCode);
                        }
                    }

                    // Items without an ID get consecutive numbers after the header's sequence in
                    // add mode, while in edit mode they all get the header's value; e.g. header
                    // 101 and two new items in add mode give item IDs 102 and 103.
                    var longIdInc = longId;

                    if (docHeader.DocumentDetails != null)
                    {
                        for (var i = 0; i < docHeader.DocumentDetails.Count; i++)
                        {
                            if (docHeader.DocumentDetails[i].AcSupPaymentIItemID == null)
                            {
                                if (blnIsNew)
                                {
                                    longIdInc++;
                                }
                                docHeader.DocumentDetails[i].IntSeq = string.Format("{0}", longIdInc);
                                docHeader.DocumentDetails[i].AcSupPaymentIItemID = longIdInc;
                            }
                        }
                    }

                    // Called after the header insert and any renumbering, with both the request's
                    // ID and the stored header's ID.
                    UpdateSequence(Db, docHeader.AcSupPaymentMID, userCtl.Module,  userCtl.DocPrefixID, recHeader.AcSupPaymentMID, dataSchemeVersionID,  userCtl.FormName, userCtl.TransTypeDesc);

                    var detCount = 0;
                    // YourDocNoList is rebuilt from the items as a comma-separated list of
                    // distinct YourDocNo values.
                    recHeader.YourDocNoList = "";

                    if (docHeader.DocumentDetails != null)
                    {
                        foreach (var detRow in docHeader.DocumentDetails)
                        {
                            detCount++;
                            var detailRow = Db.ToRxObject<AcSupPaymentItem>(detRow);
                            detailRow.ItemNo = detCount;
                            
                            // Resolves the item's AcAccountID from its account number.
                            var account_chart = Db.Single<AcAccountChart>("SELECT * FROM AcAccountChart WHERE AccountNo = @AccountNo", new { AccountNo = detailRow.AccountNo });
                            detailRow.AcAccountID = account_chart.AcAccountID;
                            detailRow.PayeeType = "S";
                            detailRow.PayeeTypeCode = !string.IsNullOrEmpty(docHeader.AcSupplierID) ? docHeader.AcSupplierID : "Unknown";
                            detailRow.Status = "POT";

                            // The item rate takes the document rate; new documents start all three
                            // ToSGD rates at 1.
                            detailRow.ItemCurrencyRate = docHeader.DocCurrencyRateToSGD;
                            detailRow.ItemCurrencyRateToSGD = docHeader.ItemCurrencyRateToSGD;

                            detailRow.AcSupPaymentMID = recHeader.AcSupPaymentMID;
                            detailRow.DataSchemeVersionID = recHeader.DataSchemeVersionID;
                            detailRow.DisRate = 0;
                            detailRow.DisValue = 0;

                            //Cords
                            detailRow.CordsID = "";
                            detailRow.CordsIDData = "";

                            detailRow.AcTermID = term.AcTermID;

                            // Only with control accounts does the item carry the supplier's
                            // default expense account.
                            if (smaCtl.ControlAccount == "Y")
                            {
                                detailRow.ExAcctID = supplier.DefaultExpAcctID;
                            }
                            else
                            {
                                detailRow.ExAcctID = "";
                            }

                            // Contains is a substring test, so items A1, A2, A1 give A1, A2, and a
                            // later A would also be skipped because A1 contains it.
                            if (string.IsNullOrEmpty(recHeader.YourDocNoList))
                            {
                                recHeader.YourDocNoList += detailRow.YourDocNo;
                            }
                            else if (!recHeader.YourDocNoList.Contains(detailRow.YourDocNo))
                            {
                                recHeader.YourDocNoList += ", " + detailRow.YourDocNo;
                            }

                            // Item IntSeq continues from where the ID numbering stopped and
                            // overrides the value set earlier; e.g. after item IDs 102 and 103,
                            // the two items get IntSeq 104 and 105.
                            longIdInc = longIdInc + 1;
                            detailRow.IntSeq = longIdInc.ToString();

                            db.Insert(detailRow);

                            // For items whose SourceTransID is ITA, a second update writes
                            // SOSEmpID and SOSAcComSalesMID through Db, keyed by the item ID.
                            if (!string.IsNullOrEmpty(docHeader.AcSupPaymentMID2))
                            {
                                if (detailRow.SourceTransID == "ITA")
                                {
                                    var cashSale = new AcSupPaymentItem() { AcSupPaymentIItemID = detailRow.AcSupPaymentIItemID, SOSEmpID = detailRow.SOSEmpID, SOSAcComSalesMID = detailRow.SOSAcComSalesMID };

                                    Db.UpdateOnly(cashSale, onlyFields: p => new { p.SOSEmpID, p.SOSAcComSalesMID }, where: p => p.AcSupPaymentIItemID == cashSale.AcSupPaymentIItemID);
                                }
                            }
                        }
                    }

                    var secAcctPM = typeof(AcSupPaymentItem);

                    // Blank format fields default to two-decimal settings: ###,##0.00 for the
                    // currency formats and 2 for the decimal counts.
                    if (recHeader.DefaultCurrFormat.Equals(""))
                    {
                        recHeader.DefaultCurrFormat = "###,##0.00";
                    }
                    if (recHeader.SourceCurrFormat.Equals(""))
                    {
                        recHeader.SourceCurrFormat = "###,##0.00";
                    }
                    if (recHeader.LocalCurrFormat.Equals(""))
                    {
                        recHeader.LocalCurrFormat = "###,##0.00";
                    }
                    if (recHeader.FCDecimal.Equals(""))
                    {
                        recHeader.FCDecimal = "2";
                    }
                    if (recHeader.LCDecimal.Equals(""))
                    {
                        recHeader.LCDecimal = "2";
                    }

                    var paymentMethodArr = new List<AcSupPaymentPayment>();

                    if (docHeader.DocumentPaymentDetails != null)
                    {
                        var detCountPay = 0;

                        foreach (var detPayRow in docHeader.DocumentPaymentDetails)
                        {
                            // Payment rows are numbered from 1 and start with no cheque and status
                            // PO.
                            detCountPay++;
                            detPayRow.ItemNo = detCountPay;
                            detPayRow.ChequeNo = 0;
                            detPayRow.Status = "PO";
                            detPayRow.ChequeID = 0;

                            var paymentAmount = detPayRow.PaymentAmount;
                            // Local amount is the payment times its rate, rounded half away from
                            // zero to two places; e.g. 12.5 at 3.333 gives 41.6625, stored as
                            // 41.66, while a rate of exactly 1 only rounds the amount.
                            var locAmount = Math.Round(detPayRow.ExchRate == 1 ? paymentAmount : paymentAmount * detPayRow.ExchRate, 2, MidpointRounding.AwayFromZero);

                            secAcctPM.GetProperty("LocAmount").SetValue(this, locAmount, null);
                            secAcctPM.GetProperty("Amount").SetValue(this, paymentAmount, null);
                            secAcctPM.GetProperty("ChequeAmount").SetValue(this, paymentAmount, null);
                            secAcctPM.GetProperty("ChequeNo").SetValue(this, 0, null);
                            secAcctPM.GetProperty("DefaultCurrFormat").SetValue(this, recHeader.DefaultCurrFormat, null);
                            secAcctPM.GetProperty("SourceCurrFormat").SetValue(this, recHeader.SourceCurrFormat, null);
                            secAcctPM.GetProperty("LocalCurrFormat").SetValue(this, recHeader.LocalCurrFormat, null);
                            secAcctPM.GetProperty("FCDecimal").SetValue(this, recHeader.FCDecimal, null);
                            secAcctPM.GetProperty("LCDecimal").SetValue(this, recHeader.LCDecimal, null);
                            secAcctPM.GetProperty("Status").SetValue(this, "POT", null);
                            secAcctPM.GetProperty("IntSeq").SetValue(this, ++longId, null);

                            detPayRow.InitialDCAmt = paymentAmount;

                            var bill_payment_method = Db.Single<AcBillPaymentMethod>("SELECT * FROM AcBillPaymentMethod WHERE AcBillPaymentMethodID = @AcBillPaymentMethodID", new { detPayRow.AcBillPaymentMethodID });

                            var detailRow = db.ToRxObject<AcSupPaymentPayment>(detPayRow);
                            detailRow.AcSupPaymentMID = recHeader.AcSupPaymentMID;
                            // Payment IntSeq values continue after the items', e.g. 106 for the
                            // first payment in the example above.
                            detailRow.IntSeq = string.Format("{0}", ++longIdInc);

                            db.Insert(detailRow);

                            // Each entry pairs the payment amount with its bill payment method's
                            // account and description, a blank bank, 1899 due and issue dates and
                            // the header's payment rate.
                            paymentMethodArr.Add(new AcSupPaymentPayment
                            {
                                ItemPayAmount = paymentAmount,
                                AcAccountID = bill_payment_method.AcAccountID,
                                Description = bill_payment_method.Description,
                                AcBankID = string.Empty,
                                DueDate = new DateTime(1899, 1, 1),
                                IssueDate = new DateTime(1899, 1, 1),
                                ExchRate = recHeader.PaymentCurrencyRateToSGD
                            });
                        }

                        // Only the first payment method's account, bank and description are passed
                        // on, together with the supplier ID.
                        AddToBlackListSupplier(docHeader.AcSupplierID, paymentMethodArr[0].AcAccountID, paymentMethodArr[0].AcBankID, paymentMethodArr[0].Description);
                    }

                    // Runs after all rows are inserted and before any posting.
                    SaveData(Db, recHeader.Module, recHeader.FormName);

                    // DocumentPosting
                    strPostingSteps = "GetSettingValue";
                    // Read outside the inner try, so a failure here is handled as a save failure,
                    // not a posting failure.
                    string globalSetting_DoubleEntryIntegration = GetSettingValue(Db, "GLOBAL_DOUBLE_ENTRY_INTEGRATION");

                    try
                    {
                        // Posting order is fixed: FX gain/loss, AP slip, cash slip, expense slip
                        // (control accounts only, run under the AcSlipCASH step name), then the
                        // other slip.
                        if (request.IsPostDocument == true)
                        {
                            strPostingSteps = "AcSlipGainLoss";
                            AcSlipGainLoss(Db, "FX", recHeader.AcSupPaymentMID, smaCtl.ControlAccount);

                            strPostingSteps = "AcSlipAP";
                            recHeader.PostDate = MelsaRexConfig.ServerDateTimeNow;
                            recHeader.ReceivedDateTime = string.Format("{0} {1}", docHeader.Date, MelsaRexConfig.ServerDateTimeNow.ToString("hh:mm tt", DateTimeFormatInfo.InvariantInfo));
                            recHeader.Status = "PO";

                            AcSlipAP(Db, recHeader.AcSupPaymentMID, "OP", recHeader.PostDate, AppName);

                            strPostingSteps = "AcSlipCASH";
                            AcSlipCASH(Db, recHeader.AcSupPaymentMID, "OP", recHeader.PostDate, AppName, docHeader.SettlementMethodID, smaCtl.ControlAccount, globalSetting_DoubleEntryIntegration, request.IsAccountingIntegration);

                            if (smaCtl.ControlAccount == "Y")
                            {
                                AcSlipEX(Db, smaCtl, recHeader.AcSupPaymentMID, "OP", recHeader.PostDate, AppName);
                            }

                            // LocTotal is zeroed and passed by value, so the header's LocTotal is
                            // still 0 when the update below writes it.
                            recHeader.LocTotal = 0;
                            strPostingSteps = "AcSlipOTHER";
                            AcSlipOTHER(Db, recHeader.AcSupPaymentMID, "OP", recHeader.PostDate, AppName, recHeader.GSTCurrentAC, recHeader.PaymentCurrencyRateToSGD, recHeader.JournalSource, smaCtl.ControlAccount, recHeader.LocTotal);

                            recHeader.Status = "PO";
                            recHeader.Posted = "Y";

                            // Only the posting fields are updated, matched by the final document
                            // ID.
                            db.UpdateOnly(recHeader, onlyFields: p => new { p.PostDate, p.Posted, p.ReceivedDateTime, p.Status, p.LocTotal }, where: p => p.AcSupPaymentMID == recHeader.AcSupPaymentMID);

                            if (request.IsAccountingIntegration)
                            {
                                // The integration service is called in-process for the posted
                                // document.
                                var supplierAccountingIntegration = new SupplierAccountingIntegrationService();
                                supplierAccountingIntegration.Get(new SupplierAccountingIntegration
                                {
                                    Module = recHeader.Module,
                                    FormName = recHeader.FormName,
                                    DocumentNumber = recHeader.AcSupPaymentMID
                                });
                            }
                        }

                        strPostingSteps = "Finalising";
                    }
                    catch (Exception ex)
                    {
                        // Posting errors are held here and dealt with after the outer try, so a
                        // document that saved is not reported as a save failure.
                        postingException = ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while saving becomes a DocumentSaving failure carrying the
                // exception message; the check counts header rows with the document ID.
                var validators2 = new List<AbstractValidator<SupplierOtherPaymentSimple>>() { };

                //Key violation handling
                validators2.Add(new RequestDocumentExistsValidator<SupplierOtherPaymentSimple>(
                docHeader.AcSupPaymentMID,
                "SELECT COUNT(*) FROM AcSupPaymentM WHERE AcSupPaymentMID = @AcSupPaymentMID", new { docHeader.AcSupPaymentMID },
                    "AcSupPaymentMID",
                    (r, context) =>
                    {
                        var failure = new ValidationFailure(
                            context.ParentContext.PropertyChain.BuildPropertyName("DocumentSaving"),
                            string.Format("Document failed to save. Document Number: {0}{1}{1}{2}", docHeader.AcSupPaymentMID, Environment.NewLine, ex.Message),
                            docHeader.AcSupPaymentMID,
                            errorCode: "DocumentSaving");
                        context.AddFailure(failure);
                    }));
                this.Validate(new SupplierOtherPaymentSimple(), validators2);
            }

            // Recovery runs only when a saved document failed while posting; a clean post, or
            // HasDocument not true, goes straight to the response.
            if (request.DocumentHeader.HasDocument == true && request.IsPostDocument && postingException != null)
            {
                try
                {
                    try
                    {
                        //Important! Reset connection to close connection and commit all the save and posting process.
                        Direct_CommitTransaction(Db, true, recHeader.Module, recHeader.FormName);
                        // The connection is reset and reopened whether or not the commit succeeds,
                        // so the status update below runs on a fresh context.
                        ResetConnection(null);
                        GetDbContext();
                    }
                    catch (Exception ex2)
                    {
                        ResetConnection(null);
                        GetDbContext();

                        string function_name = "Post";
                        string module_name = this.GetType().Name;

                        // A commit failure is logged through TReportBug and does not stop the
                        // recovery.
                        TReportBug.Insert_ApplicationReportBug(Db, module_name, function_name, Environment.NewLine + "Exception ex2:" + Environment.NewLine + ex2.ToString());
                    }

                    ResetConnection(null);
                    GetDbContext();

                    // Fallback values keep SetClientDateTime supplied when the header never
                    // received these fields.
                    var existingModule = string.IsNullOrEmpty(recHeader.Module) ? "Account" : recHeader.Module;
                    var existingFormName = string.IsNullOrEmpty(recHeader.FormName) ? "frmAccAPOPayment" : recHeader.FormName;
                    var AcSupPaymentMID = string.IsNullOrEmpty(recHeader.AcSupPaymentMID) ? "Auto Assign" : recHeader.AcSupPaymentMID;

                    try
                    {
                        // Errors from SetClientDateTime are ignored.
                        SetClientDateTime(this.Db,existingModule, existingFormName, AcSupPaymentMID, AuthenticationData);
                    }
                    catch (Exception)
                    {
                    }

                    // Marks the document PX and puts PostDate back to the 1899 no-date value,
                    // matched by document ID.
                    recHeader.Status = "PX";
                    Db.UpdateOnly(new AcSupPaymentM
                    {
                        Status = recHeader.Status,
                        PostDate = new DateTime(1899, 1, 1)
                    },
                    onlyFields: p => new { p.Status, p.PostDate },
                    where: p => p.AcSupPaymentMID == recHeader.AcSupPaymentMID);
                }
                catch (Exception ex3)
                {
                    // Any failure during recovery is logged, and the method still goes on to
                    // report the posting failure.
                    string function_name = "Post";
                    string module_name = this.GetType().Name;

                    TReportBug.Insert_ApplicationReportBug(Db, module_name, function_name, Environment.NewLine + "Exception ex3:" + Environment.NewLine + ex3.ToString());
                }

                var validators3 = new List<AbstractValidator<SupplierOtherPaymentSimple>>() { };

                // Names the failed step, e.g. Document failed to post at [AcSlipCASH]. Document
                // Number: followed by the ID, a blank line and the exception message.
                validators3.Add(new ModelObjectValidator<SupplierOtherPaymentSimple>(
                    (r, context) =>
                    {
                        var failure = new ValidationFailure(
                            context.ParentContext.PropertyChain.BuildPropertyName("DocumentPosting"),
                            string.Format("Document failed to post at [{0}]. Document Number: {1}{2}{2}{3}", strPostingSteps, docHeader.AcSupPaymentMID, Environment.NewLine, postingException.Message),
                            docHeader.AcSupPaymentMID,
                            errorCode: "DocumentPosting");
                        context.AddFailure(failure);
                    }));
                this.Validate(new SupplierOtherPaymentSimple(), validators3);
            }

            // Also returned when HasDocument is not true; in that case nothing was saved and
            // record_id is the ID of a blank header.
            return new SupplierOtherPaymentSimpleResponse
            {
                 status_code = (short) HttpStatusCode.OK,
                 status_desc = "Successfully posted new payment.",
                 record_id = recHeader.AcSupPaymentMID
            };

        }
   
    }
}
