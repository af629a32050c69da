namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Holds the document number of one listed supplier credit note.
    /// </summary>
    public class ix
    {
        public string AcSupCreditNoteMID { get; set; }
    }
}
