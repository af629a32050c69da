/*
 * Describes one stock brand lookup row. AcStockBrandID is the OrmLite primary key, and both
 * properties are serialized.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcStockBrand
  {
    [PrimaryKey]
    [ApiMember(Description = "Stock Brand ID", IsRequired = true)]
    [DataMember]
    public string AcStockBrandID { get; set; }

    [ApiMember(Description = "Description", IsRequired = true)]
    [DataMember]
    public string AcStockBrandDesc { get; set; }
  } 
}
