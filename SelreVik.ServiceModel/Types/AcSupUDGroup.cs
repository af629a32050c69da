/*
 * Holds one supplier user-defined group row, with its primary-key ID, its description and audit
 * fields. DataContract on the class limits serialization to DataMember properties, and every
 * property here has one.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcSupUDGroup
    {
        [ApiMember(Description="Supplier User Define Group ID",IsRequired=true)]
		[DataMember]
        [PrimaryKey]
		public string AcSupUDGroupID { get; set; }

		[ApiMember(Description="Description",IsRequired=true)]
		[DataMember]
        public string AcSupUDGroupDesc { get; set; }

		[DataMember]
        public string CreateBy { get; set; }

		[DataMember]
        public DateTime CreateDate { get; set; }

		[DataMember]
        public string EditBy { get; set; }

		[DataMember]
        public DateTime EditDate { get; set; }

		/// <summary>
		/// Stamp is an int here, as it is in AcTax.
		/// </summary>
		[DataMember]
        public int Stamp { get; set; }

    }
}
