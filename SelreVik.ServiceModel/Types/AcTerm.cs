/*
 * Holds a term record: its key ID, description and a day count, all marked required, plus audit
 * fields for who created and last edited it and an integer stamp.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;


namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcTerm
    {
	  [ApiMember(Description = "Term ID", IsRequired = true), PrimaryKey]
	  [DataMember]
	  public string AcTermID { get; set; }

	  [ApiMember(Description = "Description", IsRequired = true)]
	  [DataMember]
	  public string AcTermDesc { get; set; }

	  [ApiMember(Description = "Term Days", IsRequired = true)]
	  [DataMember]
	  public int TermDays { get; set; }

	  [DataMember]
	  public string CreateBy { get; set; }

	  /// <summary>
	  /// CreateDate and EditDate are non-nullable DateTime, so an unset value holds
	  /// DateTime.MinValue, not null.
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
