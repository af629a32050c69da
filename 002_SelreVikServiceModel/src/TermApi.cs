using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// GET list of payment terms; no filter fields on the request.
    /// </summary>
    [Api("Terms API")]
    [Tag("Common Module")]
    [Route("/Terms", "GET")]
    public class Terms : IReturn<TermsResponse>
    {

    }

    [DataContract]
    public class TermsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Both members start non-null, so an empty result is an empty list, not null.
        /// </summary>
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


    /// <summary>
    /// POST on the same path as the list; the verb picks create over list.
    /// </summary>
    [Api("Terms API")]
    [Tag("Common Module")]
    [Route("/Terms", "POST")]
    public class CreateTerm
    {
        public AcTerm Term { get; set; }
    }

    /// <summary>
    /// This class has no DataContract, so its DataMember marks do not restrict serialization.
    /// </summary>
    public class CreateTermResponse
    {
        [DataMember]
        public AcTerm Term { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Route("/query/Terms")]
    public class QueryTerms : QueryDb<AcTerm>
    {
    }
}
