namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// SQL text of the listing queries; every value arrives as a parameter.
    /// </summary>
    public static class ExecSql
    {
        /// <summary>
        /// Supplier credit note headers, newest edit first, at most @PageCount rows. An empty text
        /// filter, a 1900-01-01 edit date or a null posting date means no bound.
        /// </summary>
        public const string sql_dbo_Get_AcSupCreditNoteMSimple =
            "SELECT TOP (@PageCount) * FROM AcSupCreditNoteM " +
            "WHERE (@AcCompanyID IS NULL OR AcCompanyID = @AcCompanyID) " +
            "AND (@HV_AcSupCreditNoteMID = '' OR AcSupCreditNoteMID = @HV_AcSupCreditNoteMID) " +
            "AND (@HV_AcSupplierID = '' OR AcSupplierID = @HV_AcSupplierID) " +
            "AND (@HV_AcLocationID = '' OR AcLocationID = @HV_AcLocationID) " +
            "AND (@HV_IsPosted = '' OR IsPosted = @HV_IsPosted) " +
            "AND (@HV_IsCancel = '' OR IsCancel = @HV_IsCancel) " +
            "AND (@FromEditDate = '1900-01-01' OR EditDate >= @FromEditDate) " +
            "AND (@ToEditDate = '1900-01-01' OR EditDate < DATEADD(day, 1, @ToEditDate)) " +
            "AND (@FromPostingDate IS NULL OR DocumentDate >= @FromPostingDate) " +
            "AND (@ToPostingDate IS NULL OR DocumentDate < DATEADD(day, 1, @ToPostingDate)) " +
            "ORDER BY EditDate DESC";
    }
}
