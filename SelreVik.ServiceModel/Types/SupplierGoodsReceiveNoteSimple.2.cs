/*
 * Validates supplier goods receive notes before they are added, and defines the request shape for
 * a supplier goods return note as one header plus a list of detail lines. The receive-note
 * validator checks the header's required fields and length limits first, then checks each detail
 * line independently.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using System.Collections.Generic;



namespace SelreVik.ServiceModel.Types
{
    #region Supplier Goods Receive Note Simple
    public class SupplierGoodsReceiveNoteSimple_Add_Validator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
    {
        public SupplierGoodsReceiveNoteSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header field rules run only inside this guard, because without it a null header
            // would throw when the nested properties are read rather than producing a validation
            // error.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierDONumber).NotEmpty();
            // Optional Parameter
            RuleFor(f => f.DocumentHeader.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupGoodsReceiveNoteMID != null);
            // Each length limit is guarded by its own null check, since NotEmpty failing does not
            // stop the other rules and reading Length on null would throw. For example, a
            // 21-character supplier ID fails here, while a null one is reported only by NotEmpty.
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // Reference number and remarks have no NotEmpty rule, so null passes, while 51 and 101
            // characters are the first lengths rejected.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });
            // Every detail line is validated separately, and each line must carry its own note ID
            // because the header's ID is not checked against it.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Mandatory
                DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID).NotEmpty();
                // Optional
                DocumentDetails.RuleFor(x => x.AcSupGoodsReceiveNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupGoodsReceiveNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
    #endregion

    #region Supplier Goods Return Note Simple
    /// <summary>
    /// Get Supplier Goods Return Note Information
    /// Primary Key FLOW: Call GetSupGoodsReturnNoteMSimple first to get the list AcSupGoodsReturnNoteMID,
    ///     Then pass the AcSupGoodsReturnNoteMID to get SupplierGoodsReturnNoteSimple
    /// </summary>
    public class SupplierGoodsReturnNoteSimple
    {
        [ApiMember(Description = "Supplier Goods Return Note Header - Primary Key: AcSupGoodsReturnNoteMID", DataType = "DocumentHeader", IsRequired = true)]
        [DataMember]
        public AcSupGoodsReturnNoteMSimple DocumentHeader { get; set; }

        [ApiMember(Description = "Supplier Goods Return Note Details - Primary Key: AcSupGoodsReturnNoteMID, ItemNo", DataType = "DocumentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupGoodsReturnNoteDSimple> DocumentDetails { get; set; }

        /// <summary>
        /// Starting with an empty list lets callers add detail lines straight away without checking
        /// for null first.
        /// </summary>
        public SupplierGoodsReturnNoteSimple()
        {            
            DocumentDetails = new List<AcSupGoodsReturnNoteDSimple>();
        }
    }

    public class SupplierGoodsReturnNoteSimpleValidator : AbstractValidator<SupplierGoodsReturnNoteSimple>
    {
        /// <summary>
        /// The constructor registers no rules, so validation reports no errors for any instance,
        /// including one with a null header.
        /// </summary>
        public SupplierGoodsReturnNoteSimpleValidator()
        {
        }
    }
    #endregion
}
