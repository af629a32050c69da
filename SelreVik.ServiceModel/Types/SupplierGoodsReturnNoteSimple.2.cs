/*
 * Request body for a simple supplier goods return note, pairing one header with a list of detail
 * lines. The constructor starts the list empty, so lines can be added without a null check.
 */
using System.Collections.Generic;
using ServiceStack;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierGoodsReturnNoteSimple
    {
        public SupplierGoodsReturnNoteSimple()
        {
            DocumentDetails = new List<AcSupGoodsReturnNoteDSimple>();
        }

        [ApiMember(Description = @"Supplier Goods Return Note Header - Primary Key: AcSupGoodsReturnNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupGoodsReturnNoteMSimple DocumentHeader { get; set; }

        /// <summary>
        /// IsRequired only marks the member in the API metadata and does not enforce it.
        /// </summary>
        [ApiMember(Description = @"Supplier Goods Return Note Details - Primary Key: AcSupGoodsReturnNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupGoodsReturnNoteDSimple> DocumentDetails { get; set; }
    }
}
