/*
 * Describes a stock group as an ID and a description, both marked required in the API metadata,
 * with the ID flagged as the primary key.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcStockGroup
    {
	  [ApiMember(Description = "Stock Group ID", IsRequired = true), PrimaryKey]
	  [DataMember]
	  public string AcStockGroupID { get; set; }

	  [ApiMember(Description = "Description", IsRequired = true)]
	  [DataMember]
	  public string AcStockGroupDesc { get; set; }
    }
}
