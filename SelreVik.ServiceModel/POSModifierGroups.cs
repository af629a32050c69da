/*
 * GET request for POS modifier groups with three routes: all, by page and by group ID. The path
 * segment fills the same-named property, and the others may come from the query string.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "POS Modifier Group API")]
    [TagAttribute(Name = "POS Management Module - Enquiry")]
    [Route("/POSModifierGroups", "GET")]
    [Route("/POSModifierGroups/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/POSModifierGroups/AcPOSModifierGroupID/{AcPOSModifierGroupID}", "GET", Summary = "Get record for given POS Modifier Group ID")]
    public class POSModifierGroups : IReturn<POSModifierGroupsResponse>
    {
        /// <summary>
        /// Nullable, so omission is distinguishable from a value. The description gives 1 as the
        /// default.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }

        /// <summary>
        /// Also nullable. The description gives 20 records as the default.
        /// </summary>
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }

        [ApiMember(Description = "POS Modifier Group ID")]
        public string AcPOSModifierGroupID { get; set; }

    }
}
