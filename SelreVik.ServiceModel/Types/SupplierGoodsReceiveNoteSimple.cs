/*
 * Describes a goods receive note request as one header plus a list of detail lines. The ApiMember
 * attributes describe both as required. The paired validator defines no rules, so every instance
 * it checks passes.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierGoodsReceiveNoteSimple
    {
        public SupplierGoodsReceiveNoteSimple()
        {
            // A new instance starts with an empty list, so lines can be added without a null
            // check.
            this.DocumentDetails = new List<AcSupGoodsReceiveNoteDSimple>();
        }

        /// <summary>
        /// Inner Header/Detail Example with all fields
        /// </summary>
        [ApiMember(Description = "Supplier Goods Receive Note Header - Primary Key: AcSupGoodsReceiveNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupGoodsReceiveNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Goods Receive Note Details - Primary Key: AcSupGoodsReceiveNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupGoodsReceiveNoteDSimple> DocumentDetails { get; set; }
    }

    // Simple Validation - ServiceStack Automatic
    public class SupplierGoodsReceiveNoteSimpleValidator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
    {
        /// <summary>
        /// The constructor registers no rules, so this validator never reports an error.
        /// </summary>
        public SupplierGoodsReceiveNoteSimpleValidator()
        {
        }
    }
}
