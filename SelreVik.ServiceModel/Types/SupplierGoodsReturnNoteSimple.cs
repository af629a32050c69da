/*
 * Carries a supplier goods return note, made of one header and its detail lines. The constructor
 * starts the details as an empty list, so lines can be added without a null check, though the
 * setter can still replace it with null.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
	public class SupplierGoodsReturnNoteSimple
	{
		public SupplierGoodsReturnNoteSimple()
		{
			DocumentDetails = new List<AcSupGoodsReturnNoteDSimple>();
		}

		[ApiMember(Description = "Supplier Goods Return Note Header - Primary Key: AcSupGoodsReturnNoteMID", DataType = "DocumentHeader", IsRequired = true)]
		[DataMember]
		public AcSupGoodsReturnNoteMSimple DocumentHeader { get; set; }

		[ApiMember(Description = "Supplier Goods Return Note Details - Primary Key: AcSupGoodsReturnNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
		[DataMember]
		public List<AcSupGoodsReturnNoteDSimple> DocumentDetails { get; set; }


	}
}
