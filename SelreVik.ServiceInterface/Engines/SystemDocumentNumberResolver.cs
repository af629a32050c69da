using System;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Reads the next running number of a document type (pfGetSystemDocument) without reserving
    /// it; the caller advances the counter with pfSetSystemDocumentNextNumber once the document is saved.
    /// </summary>
    public class SystemDocumentNumberResolver
    {
        public class DocumentNumber
        {
            public string Number { get; set; }
            public string AcDocumentAsID { get; set; }
        }

        private class SystemDocNo
        {
            public string NextPossibleNumber { get; set; }
            public string AcDocumentAsID { get; set; }
        }

        public DocumentNumber Resolve(IDbConnection db, string documentDID, string companyId, string userId, DateTime documentDate)
        {
            var row = db.SqlList<SystemDocNo>("EXEC pfGetSystemDocument @did, @co, @usr",
                new { did = documentDID, co = companyId, usr = userId }).FirstOrDefault();
            if (row == null || string.IsNullOrEmpty(row.NextPossibleNumber)) return null;
            return new DocumentNumber { Number = row.NextPossibleNumber, AcDocumentAsID = row.AcDocumentAsID };
        }
    }
}
