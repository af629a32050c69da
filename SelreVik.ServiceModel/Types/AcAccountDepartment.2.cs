/*
 * Holds an account department as an ID and description scoped to a company ID; only [DataMember]
 * properties serialize, and the ID is marked as the OrmLite primary key.
 */
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcAccountDepartment
    {
        [DataMember]
        [ApiMember(Description = "Account Department ID", IsRequired = true)]
        [PrimaryKey]
        public string AcAccountDepartmentID { get; set; }

        [DataMember]
        [ApiMember(Description = "Account Department Description", IsRequired = true)]
        public string AcAccountDepartmentDesc { get; set; }

        [DataMember]
        [ApiMember(Description = "Company ID", IsRequired = true)]
        public string AcCompanyID { get; set; }
    }
}
