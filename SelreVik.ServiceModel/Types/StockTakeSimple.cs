/*
 * Defines the stock-take document as one header plus a list of detail rows, with two validators
 * for it. One validator registers no rules. The add validator requires the header, applies the
 * header field checks only when the header is present, and then checks each detail row. This type
 * carries no route or declared response type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    public class StockTakeSimple
    {
        /// <summary>
        /// Initialising the list means that an instance built with no details holds an empty
        /// collection rather than null.
        /// </summary>
        public StockTakeSimple()
        {
            DocumentDetails = new List<AcStockTakeDSimple>();
        }

        [DataMember]
        public AcStockTakeMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockTakeDSimple> DocumentDetails { get; set; }
    }

    #region Validator

    public class StockTakeSimpleValidator : AbstractValidator<StockTakeSimple>
    {
        /// <summary>
        /// No rules are registered, so validating with this class reports every StockTakeSimple as
        /// valid.
        /// </summary>
        public StockTakeSimpleValidator()
        {
        }
    }

    public class StockTakeSimple_Add_Validator : AbstractValidator<StockTakeSimple>
    {
        public StockTakeSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Guarding on the header keeps the nested lambdas, which all read through
            // DocumentHeader, from running against null. A missing header yields just the NotNull
            // failure.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockTakeMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();


            // Null text skips its length rule. A 101-character DocumentRemark fails the 100 limit,
            // while 100 characters pass.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // In each row, AcStockTakeMID must be non-empty and at most 20 characters. AcStockID
            // (at most 40) and AcStockUOMID (at most 20) are optional but capped.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockTakeMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcStockTakeMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockTakeMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }

    #endregion Validator
}
