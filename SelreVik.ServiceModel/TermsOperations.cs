/*
 * Defines a GET request with no parameters that lists all terms. The response is marked
 * DataContract, so serializers that honour that attribute write only the two DataMember
 * properties. The constructor creates an empty Terms list and a ResponseStatus.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceModel
{
    [Api("Terms API")]
    [Tag("Customer Module")]
    [Route("/Terms", "GET")]
    public class Terms : IReturn<TermsResponse>
    {
    }

    [DataContract]
    public class TermsResponse : IHasResponseStatus
    {
        public TermsResponse() {
            ResponseStatus = new ResponseStatus();
            Terms = new List<AcTerm>();
        }

        [DataMember]
        public List<AcTerm> Terms { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
