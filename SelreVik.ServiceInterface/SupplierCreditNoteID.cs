namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Holds the document number of one listed supplier credit note.
    /// </summary>
    public class SupplierCreditNoteID
    {
        public string AcSupCreditNoteMID { get; set; }
    }
}
