/*
 * Stock size lookup row, keyed by AcStockSizeID for OrmLite; unlike the other types, its ApiMember
 * entries carry no DataType.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcStockSize
    {
        [ApiMember(Description = "Stock Size ID", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public string AcStockSizeID { get; set; }

        [ApiMember(Description = "Description", IsRequired = true)]
        [DataMember]
        public string AcStockSizeDesc { get; set; }
    }
}
