/*
 * Defines a POST to /Terms that sends one AcTerm, and its response. The response has no
 * constructor, so Term and ResponseStatus start null until they are assigned.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceModel
{
    [Api("Terms API")]
    [Tag("Common Module")]
    [Route("/Terms", Verbs = "POST")]
    public class CreateTerm {
        public AcTerm Term { get; set; }
    }

    public class CreateTermResponse
    {
        [DataMember]
        public AcTerm Term { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
