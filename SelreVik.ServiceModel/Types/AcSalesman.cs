/*
 * Describes one salesman with contact and address strings, all serialized through the data
 * contract. No property carries PrimaryKey or ApiMember, so it has no declared key and no API
 * metadata.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcSalesman
  {
     [DataMember]
    public string AcSalesmanID { get; set; }

     [DataMember]
    public string AcSalesmanName { get; set; }

     [DataMember]
    public string AcSalesmanGroupID { get; set; }

     /// <summary>
     /// The Name given matches the property name, so the serialized field name is the same as it
     /// would be without the argument.
     /// </summary>
     [DataMember(Name="SmPhoneNumber")]
    public string SmPhoneNumber { get; set; }

     [DataMember(Name="SmEmail")]
    public string SmEmail { get; set; }

     [DataMember(Name="SmCountry")]
    public string SmCountry { get; set; }

     [DataMember(Name="SmRegion")]
    public string SmRegion { get; set; }

     [DataMember(Name="SmCity")]
    public string SmCity { get; set; }


     [DataMember(Name="SmPostalCode")]
    public string SmPostalCode { get; set; }

     [DataMember(Name="SmAddress")]
    public string SmAddress { get; set; }

     [DataMember(Name="SmNotes")]
    public string SmNotes { get; set; }

     /// <summary>
     /// Active is a plain string flag with no stated format.
     /// </summary>
     [DataMember]
    public string Active { get; set; }
  }
  
}
