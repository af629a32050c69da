/*
 * Defines the request shape for a supplier goods receive note, made of one header and a list of
 * detail lines. It also declares a matching validator for that shape.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using ServiceStack.Model;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Supplier Goods Receive Note Simple
    /// </summary>
    public class SupplierGoodsReceiveNoteSimple
    {
        public SupplierGoodsReceiveNoteSimple()
        {
            // Starts with an empty list, so lines can be added without first checking for null.
            DocumentDetails = new List<AcSupGoodsReceiveNoteDSimple>();
        }

        [ApiMemberAttribute(Description = "Supplier Goods Receive Note Header - Primary Key: AcSupGoodsReceiveNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember()]
        public AcSupGoodsReceiveNoteMSimple DocumentHeader { get; set; }

        [ApiMemberAttribute(Description = "Supplier Goods Receive Note Details - Primary Key: AcSupGoodsReceiveNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember()]
        public List<AcSupGoodsReceiveNoteDSimple> DocumentDetails { get; set; }
    }

    public class SupplierGoodsReceiveNoteSimpleValidator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
    {
        /// <summary>
        /// No rules are registered here, so validating any instance reports no errors.
        /// </summary>
        public SupplierGoodsReceiveNoteSimpleValidator()
        {
        }
    }
}
