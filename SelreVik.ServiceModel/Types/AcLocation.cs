/*
 * Describes one location row: OrmLite keys it on AcLocationId, and every property is serialized
 * through the data contract. Apart from the ID, the description and AcCompanyID, all fields are
 * optional contact and address strings.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcLocation
  {
    /// <summary>
    /// This key is spelled with Id rather than ID, and OrmLite maps it by that exact property name.
    /// </summary>
    [PrimaryKey]
    [ApiMember(Description = "Location ID", IsRequired = true)]
    [DataMember]
    public string AcLocationId { get; set; }

    [ApiMember(Description = "Description", IsRequired = true)]
    [DataMember]
    public string AcLocationDesc { get; set; }

    [ApiMember(Description = "Company ID", IsRequired = true)]
    [DataMember]
    public string AcCompanyID { get; set; }

    /// <summary>
    /// IsRequired = false is the same as leaving the flag out; it states explicitly that the
    /// address lines are optional.
    /// </summary>
    [ApiMember(Description = "Address 1", IsRequired = false)]
    [DataMember]
    public string Address1 { get; set; }

    [ApiMember(Description = "Address 2", IsRequired = false)]
    [DataMember]
    public string Address2 { get; set; }

    [ApiMember(Description = "Address 3", IsRequired = false)]
    [DataMember]
    public string Address3 { get; set; }

    [ApiMember(Description = "Address 4", IsRequired = false)]
    [DataMember]
    public string Address4 { get; set; }

    [ApiMember(Description = "Phone 1", IsRequired = false)]
    [DataMember]
    public string Phone1 { get; set; }

    [ApiMember(Description = "Phone 2", IsRequired = false)]
    [DataMember]
    public string Phone2 { get; set; }

    [ApiMember(Description = "Fax Number", IsRequired = false)]
    [DataMember]
    public string Fax { get; set; }

    [ApiMember(Description = "Contact 1", IsRequired = false)]
    [DataMember]
    public string Contact1 { get; set; }

    [ApiMember(Description = "Contact 2", IsRequired = false)]
    [DataMember]
    public string Contact2 { get; set; }

    [ApiMember(Description = "Attention", IsRequired = false)]
    [DataMember]
    public string Attention { get; set; }

    /// <summary>
    /// Unlike the customer flags, no Y/N format is given here, and any string is kept as it is.
    /// </summary>
    [ApiMember(Description = "Active?", IsRequired = false)]
    [DataMember]
    public string IsActive { get; set; }
  }
  
}
