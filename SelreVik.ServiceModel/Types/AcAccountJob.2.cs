/*
 * Holds an account job as an ID and description tied to a company ID; only [DataMember] properties
 * serialize, and AcAccountJobID is the OrmLite primary key.
 */
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcAccountJob
    {
        [DataMember]
        [ApiMember(Description = "Account Job ID", IsRequired = true)]
        [PrimaryKey]
        public string AcAccountJobID { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Job Description", IsRequired = true)]
        public string AcAccountJobDesc { get; set; }

        [DataMember]
        [ApiMember(Description = "Company ID", IsRequired = true)]
        public string AcCompanyID { get; set; }
    }
}
