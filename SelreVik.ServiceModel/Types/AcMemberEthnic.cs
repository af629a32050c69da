/*
 * Describes one member ethnic lookup row. AcMemberEthnicID is the OrmLite primary key, and the
 * data contract serializes the description together with the audit fields and Stamp.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcMemberEthnic
  {
    [PrimaryKey]
    [ApiMember(Description = "Member Ethnic ID", IsRequired = true)]
    [DataMember]
    public string AcMemberEthnicID { get; set; }

    [ApiMember(Description = "Description", IsRequired = true)]
    [DataMember]
    public string AcMemberEthnicDesc { get; set; }

    [DataMember]
    public string CreateBy { get; set; }

    [DataMember]
    public DateTime CreateDate { get; set; }

    [DataMember]
    public string EditBy { get; set; }

    /// <summary>
    /// The audit dates are non-nullable DateTime, and Stamp starts at 0 on a new instance.
    /// </summary>
    [DataMember]
    public DateTime EditDate { get; set; }

    [DataMember]
    public int Stamp { get; set; }
  }
  
}
