/*
 * Declares the GET for customer debit notes on four routes: all notes, a page, one note by
 * document number, or an edit-date range. Each route fills only the properties in its path and
 * leaves the rest null.
 */
using System;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Debit Note API")]
    [Tag("Customer Module - Transaction")]
    [Route("/CustomerDebitNotes/simple", "GET")]
    [Route("/CustomerDebitNotes/simple/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    [Route("/CustomerDebitNotes/simple/DebitNote/{AcCusDebitNoteMID}", "GET",
        Summary = "Get a record by given a Document Number",
        Notes = "Header and Detail record would be return if found.")]
    [Route("/CustomerDebitNotes/simple/EditDate/{fromEditDate}/{toEditDate}", "GET",
        Summary = "Get records by given Edit Date range",
        Notes = "Date format yyyy-MM-dd ")]
    public class CustomerDebitNotesSimple : IReturn<CustomerDebitNotesSimpleResponse>
    {
        public int? Page { get; set; }
        public string AcCusDebitNoteMID { get; set; }
        /// <summary>
        /// Nullable, so routes without dates leave both values unset; the route notes give the path
        /// format as yyyy-MM-dd.
        /// </summary>
        public DateTime? fromEditDate { get; set; }
        public DateTime? toEditDate { get; set; }
    }
}
