/*
 * Describes one row of the customer user-defined group table. OrmLite keys the row on
 * AcCusUDGroupID, and the data contract serializes all seven properties, including the audit
 * fields and Stamp.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
  [DataContract]
  public class AcCusUDGroup
  {
    [PrimaryKey]
    [ApiMember(Description = "Customer Group ID", IsRequired = true)]
    [DataMember]
    public string AcCusUDGroupID { get; set; }

    [ApiMember(Description = "Description", IsRequired = true)]
    [DataMember]
    public string AcCusUDGroupDesc { get; set; }

    [DataMember]
    public string CreateBy { get; set; }

    /// <summary>
    /// CreateDate and EditDate are non-nullable, so an unset date holds DateTime.MinValue rather
    /// than null.
    /// </summary>
    [DataMember]
    public DateTime CreateDate { get; set; }

    [DataMember]
    public string EditBy { get; set; }

    [DataMember]
    public DateTime EditDate { get; set; }

    [DataMember]
    public int Stamp { get; set; }
  }
  
}
