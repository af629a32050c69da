using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Request Objects

    #region GET

    /// <summary>
    /// Neither GET route has a placeholder for AcALROVIKSalesReconID, so that filter is only read
    /// from the query string.
    /// </summary>
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    
    [Route("/ALROVIKSalesRecons/simple", "GET")]
    [Route("/ALROVIKSalesRecons/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]

    public class ALROVIKSalesReconsSimple : IReturn<ALROVIKSalesReconsSimpleResponse>
    {

        /// <summary>
        /// Unlike the account DTOs, there is no RecordsPerPage, so page size cannot be set by the
        /// caller.
        /// </summary>
        public int? Page { get; set; }

        public string AcALROVIKSalesReconID { get; set; }
    }

    #endregion

    #region POST
    /// <summary>
    /// The DTO declares no IReturn&lt;&gt;, so a typed client must name
    /// CreateALROVIKSalesReconSimpleResponse itself when posting.
    /// </summary>
    [Api("ALROVIK Sales Recon API")]
    [Tag("Utility Module")]
    [Route("/ALROVIKSalesRecons/simple", Verbs = "POST" , Summary = "Create a record for ALROVIK Sales Recon", Notes = "AcALROVIKSalesReconID is a primary key")]
    public class CreateALROVIKSalesReconSimple 
    {
        /// <summary>
        /// The record is wrapped, so the body is shaped as {"ALROVIKSalesRecon": {...}} rather
        /// than as the bare record.
        /// </summary>
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }
    }
    #endregion

    #endregion

    #region Response Objects

    #region GET

    public class ALROVIKSalesReconsSimpleResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts with an empty list so that a page with no matches returns [] instead of null.
        /// </summary>
        public ALROVIKSalesReconsSimpleResponse() 
        {
            ResponseStatus = new ResponseStatus(); 
            ALROVIKSalesRecons = new List<ALROVIKSalesReconSimple>();
        }

        public List<ALROVIKSalesReconSimple> ALROVIKSalesRecons { get; set; }


        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region POST
    public class CreateALROVIKSalesReconSimpleResponse
    {
        public CreateALROVIKSalesReconSimpleResponse()
        {
            // The record is pre-created, so the response never carries a null ALROVIKSalesRecon
            // even if nothing is filled in.
            ALROVIKSalesRecon = new ALROVIKSalesReconSimple();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public ALROVIKSalesReconSimple ALROVIKSalesRecon { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #endregion
}
