/*
 * ServiceStack request and response contracts for supplier debit notes and supplier other
 * payments. Each read DTO is filled from whichever of its routes matched, so only the properties
 * named in that path get set, and it returns a list together with a ResponseStatus. The create,
 * cancel and re-create DTOs are POSTs that carry a document number in the path, a record in the
 * body, or both. Every response constructor pre-fills its list or record and its ResponseStatus,
 * so neither is null by default.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    #region Supplier Debit Note
    /// <summary>
    /// ServiceStack picks the route whose path matches the request. A call on the
    /// DebitNote/{fromDate}/{toDate} path therefore sets only fromDate and toDate, and leaves Page,
    /// AcSupDebitNoteMID and the edit-date pair null. The single-document DebitNote route and the
    /// date-range route differ only by segment count: one segment after DebitNote versus two.
    /// </summary>
    [Api("Supplier Debit Note API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", "GET")]
    [Route("/SupplierDebitNotes/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{AcSupDebitNoteMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    [Route("/SupplierDebitNotes/Currency/simple/DebitNote/{fromDate}/{toDate}", "GET", Summary = "Get a record by given a Document Date", Notes = "Date format yyyy-MM-dd ")]
    [Route("/SupplierDebitNotes/Currency/simple/EditDate/{fromEditDate}/{toEditDate}", "GET", Summary = "Get a record by given a Edit Date", Notes = "Date format yyyy-MM-dd ")]
    public class SupplierDebitNotesSimple_Currency : IReturn<SupplierDebitNotesSimple_Currency_Response>
    {
        /// <summary>
        /// Page is nullable. On every route without {Page} it stays null rather than 0, so a
        /// handler can tell "no page given" apart from page zero.
        /// </summary>
        public int? Page { get; set; }
        public string AcSupDebitNoteMID { get; set; }
        /// <summary>
        /// The dates stay strings and the DTO does no parsing. Text that is not in the format given
        /// in the route notes reaches the service unparsed.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromEditDate { get; set; }
        public string toEditDate { get; set; }

    }

    public class SupplierDebitNotesSimple_Currency_Response : IHasResponseStatus
    {
        /// <summary>
        /// Because the list is created here, an empty result serialises as an empty array, not
        /// null.
        /// </summary>
        public SupplierDebitNotesSimple_Currency_Response()
        {
            this.ResponseStatus = new ResponseStatus();
            this.DebitNotes = new List<Types.SupplierDebitNoteSimple_Currency>();
        }
        public List<Types.SupplierDebitNoteSimple_Currency> DebitNotes { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Supplier Debit Note
    /// <summary>
    /// Only the POST verb is mapped, and it uses the same path as the GET DTO above, so
    /// ServiceStack tells the two apart by verb.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple", Verbs = "POST", Summary = "Create a record for Supplier Purchase Order", Notes = "AcSupDebitNoteMID is a primary key")]
    public class CreateSupplierDebitNoteSimple_Currency
    {
        public Types.SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class CreateSupplierDebitNoteSimple_Currency_Response
    {
        public CreateSupplierDebitNoteSimple_Currency_Response()
        {
            this.SupplierDebitNote = new Types.SupplierDebitNoteSimple_Currency();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Supplier Debit Note
    /// <summary>
    /// The document number comes from the path, so this POST needs no body.
    /// </summary>
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/cancel/{AcSupDebitNoteMID}", Verbs = "POST", Summary = "Cancel Supplier Purchase Order by void all item quantity.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class CancelSupplierDebitNoteSimple_Currency
    {
        public string AcSupDebitNoteMID { get; set; }
    }

    public class CancelSupplierDebitNoteSimple_Currency_Response
    {
        public CancelSupplierDebitNoteSimple_Currency_Response()
        {
            this.SupplierDebitNote = new Types.SupplierDebitNoteSimple_Currency();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Supplier Debit Note
    [Api("Supplier Purchase Order API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierDebitNotes/Currency/simple/recreate/{AcSupDebitNoteMID}", Verbs = "POST", Summary = "Re-Create Supplier Purchase Order.", Notes = "AcSupDebitNoteMID is a document number. Request would be rejected if the Purchase Order being processed (matched).")]
    public class ReCreateSupplierDebitNoteSimple_Currency
    {
        /// <summary>
        /// AcSupDebitNoteMID is bound from the path, while SupplierDebitNote comes from the request
        /// body.
        /// </summary>
        public string AcSupDebitNoteMID { get; set; }
        public Types.SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }
    }

    public class ReCreateSupplierDebitNoteSimple_Currency_Response
    {
        /// <summary>
        /// Like the create and cancel responses, this class does not implement IHasResponseStatus,
        /// yet it still pre-creates a ResponseStatus alongside an empty record.
        /// </summary>
        public ReCreateSupplierDebitNoteSimple_Currency_Response()
        {
            this.SupplierDebitNote = new Types.SupplierDebitNoteSimple_Currency();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.SupplierDebitNoteSimple_Currency SupplierDebitNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Supplier Payment
    /// <summary>
    /// On the bare route both Page and AcSupPaymentMID stay null. Each of the other two routes
    /// fills just one of them.
    /// </summary>
    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", "GET")]
    [Route("/SupplierOtherPayments/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/SupplierOtherPayments/simple/Payment/{AcSupPaymentMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
    public class SupplierOtherPaymentsSimple : IReturn<SupplierOtherPaymentsSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcSupPaymentMID { get; set; }
    }

    public class SupplierOtherPaymentsSimpleResponse : IHasResponseStatus
    {
        public SupplierOtherPaymentsSimpleResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Payments = new List<Types.SupplierOtherPaymentSimple>();
        }
        public List<Types.SupplierOtherPaymentSimple> Payments { get; set; }

        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Supplier Payment API")]
    [Tag("Supplier Module - Transaction")]
    [Route("/SupplierOtherPayments/simple", Verbs = "POST", Summary = "Create a record for Supplier Payment", Notes = "AcSupPaymentMID is a primary key")]
    public class CreateSupplierOtherPaymentSimple
    {
        public Types.SupplierOtherPaymentSimple SupplierOtherPayment { get; set; }
    }

    public class CreateSupplierOtherPaymentSimpleResponse
    {
        /// <summary>
        /// The property here is named SupplierPayment, while the request's property is
        /// SupplierOtherPayment. Both hold a SupplierOtherPaymentSimple, which starts empty here.
        /// </summary>
        public CreateSupplierOtherPaymentSimpleResponse()
        {
            this.SupplierPayment = new Types.SupplierOtherPaymentSimple();
            this.ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public Types.SupplierOtherPaymentSimple SupplierPayment { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
