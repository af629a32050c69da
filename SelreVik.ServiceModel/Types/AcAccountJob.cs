/*
 * Holds one account job with its ID, description and company ID; the OrmLite primary key is the
 * job ID alone, not the pair of company and job.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcAccountJob
    {
        [ApiMember(Description = "Account Job ID", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Job Description", IsRequired = true)]
        [DataMember]
        public string AcAccountJobDesc { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

    }
}
