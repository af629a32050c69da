/*
 * Declares the term endpoints on /Terms. GET returns every term with no paging or filter. POST
 * creates one term from the posted AcTerm. The verb alone decides which request type binds.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Terms API")]
    [Tag("Customer Module")]
    [Route("/Terms"	, "GET")]
    public class Terms : IReturn<TermsResponse>
    {
    }

    [DataContract]
    public class TermsResponse : IHasResponseStatus
    {
        public TermsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Terms = new List<AcTerm>();
        }

        [DataMember]
        public List<AcTerm> Terms { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Terms API")]
    [Tag("Common Module")]
    [Route("/Terms", Verbs="POST")]
    public class CreateTerm
    {
        public AcTerm Term { get; set; }
    }

    /// <summary>
    /// There is no constructor, so Term and ResponseStatus are null until the service sets them,
    /// unlike in the GET response.
    /// </summary>
    public class CreateTermResponse
    {
        [DataMember]
        public AcTerm Term { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

}
