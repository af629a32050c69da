using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    // ============================================================
    // ALROVIK Sales Recon — GET by page
    // ============================================================
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    [Route("/ALROVIKSalesRecons/simple", "GET")]
    [Route("/ALROVIKSalesRecons/simple/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    public class ALROVIKSalesReconsSimple : IReturn<ALROVIKSalesReconsSimpleResponse>
    {
        /// <summary>
        /// Page binds from the page route. AcALROVIKSalesReconID has no route segment of its own, so
        /// only the query string can set it.
        /// </summary>
        public int? Page { get; set; }
        public string AcALROVIKSalesReconID { get; set; }
    }

    /// <summary>
    /// The list and status are created up front, so a page with no records returns an empty list,
    /// not null.
    /// </summary>
    public class ALROVIKSalesReconsSimpleResponse : IHasResponseStatus
    {
        public ALROVIKSalesReconsSimpleResponse()
        {
            ResponseStatus = new ResponseStatus();
            ALROVIKSalesRecons = new List<ALROVIKSalesReconSimple>();
        }

        public List<ALROVIKSalesReconSimple> ALROVIKSalesRecons { get; set; }
        public ResponseStatus ResponseStatus { get; set; }
    }

    // ============================================================
    // ALROVIK Sales Recon — POST (CREATE)
    // ============================================================
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    [Route("/ALROVIKSalesRecons/simple", Verbs = "POST",
        Summary = "Create a record for ALROVIK Sales Recon",
        Notes = "AcALROVIKSalesReconID is a primary key")]
    public class CreateALROVIKSalesReconSimple
    {
        /// <summary>
        /// The record is posted wrapped under the ALROVIKSalesRecon property. The route notes name
        /// AcALROVIKSalesReconID as its primary key.
        /// </summary>
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }
    }

    public class CreateALROVIKSalesReconSimpleResponse
    {
        /// <summary>
        /// Starts with an empty record, so the property is never null before the service fills it.
        /// </summary>
        public CreateALROVIKSalesReconSimpleResponse()
        {
            ALROVIKSalesRecon = new ALROVIKSalesReconSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
