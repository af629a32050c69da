/*
 * Describes one customer group, with an ID and its description, for both database storage and the
 * published service contract.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Customer group master row (table AcCusGroup).
    /// </summary>
    [DataContract]
    public class AcCusGroup
    {
        /// <summary>
        /// The group ID is both the table key and a required API field. Under the DataContract,
        /// only DataMember-marked properties serialize.
        /// </summary>
        [ApiMember(Description = "Customer Group ID", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcCusGroupID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcCusGroupDesc { get; set; }
    }
}
