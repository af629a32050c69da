/*
 * Describes one member occupation lookup row. AcMemberOccupationID is the OrmLite primary key, and
 * the data contract serializes the description, the create and edit audit fields and Stamp.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcMemberOccupation
  {
    [PrimaryKey]
    [ApiMember(Description = "Member Occupation ID", IsRequired = true)]
    [DataMember]
    public string AcMemberOccupationID { get; set; }

    [ApiMember(Description = "Description", IsRequired = true)]
    [DataMember]
    public string AcMemberOccupationDesc { get; set; }

    [DataMember]
    public string CreateBy { get; set; }

    [DataMember]
    public DateTime CreateDate { get; set; }

    [DataMember]
    public string EditBy { get; set; }

    [DataMember]
    public DateTime EditDate { get; set; }

    /// <summary>
    /// Stamp is a plain int that is 0 until assigned.
    /// </summary>
    [DataMember]
    public int Stamp { get; set; }
  }
  
}
