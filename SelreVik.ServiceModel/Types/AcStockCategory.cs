/*
 * Describes a stock category as an ID and a description, both marked required in the API metadata,
 * with the ID flagged as the table's primary key.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcStockCategory
    {
	  [ApiMember(Description = "Stock Category ID", IsRequired = true), PrimaryKey]
	  [DataMember]
	  public string AcStockCategoryID { get; set; }

	  [ApiMember(Description = "Description", IsRequired = true)]
	  [DataMember]
	  public string AcStockCategoryDesc { get; set; }
    }
}
