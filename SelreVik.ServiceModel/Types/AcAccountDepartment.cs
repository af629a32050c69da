/*
 * Holds one account department as an ID, a description and a company ID, with the ID marked as the
 * OrmLite primary key and each property exposed through DataContract serialization and
 * ServiceStack API metadata.
 */
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcAccountDepartment
    {
        [ApiMember(Description = "Account Department ID", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Department Description", IsRequired = true)]
        [DataMember]
        public string AcAccountDepartmentDesc { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

    }
}
