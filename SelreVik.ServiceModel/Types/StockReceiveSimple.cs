/*
 * Defines the stock-receive request that is posted to /StockReceiveSimple/, with ResponseStatus as
 * its declared response type. The request holds one header and a list of detail rows, and comes
 * with a validator for it. The validator requires the header and checks header fields only once
 * the header exists. It then applies row-level rules to each detail in turn.
 */
using ServiceStack;
using System.Net;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ServiceStack.FluentValidation.Results;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    [Route("/StockReceiveSimple/", "POST")]
    [ApiResponse(HttpStatusCode.BadRequest, Description = "Your request was not understood")]
    [ApiResponse(HttpStatusCode.InternalServerError, Description = "Oops, something broke")]
    [DataContract]
    public class StockReceiveSimple : IReturn<ResponseStatus>
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can add rows straight away. A request
        /// built in code with no details still has a list for the per-row rules to walk.
        /// </summary>
        public StockReceiveSimple()
        {
            DocumentDetails = new List<AcStockReceiveDSimple>();
        }

        [DataMember]
        public AcStockReceiveMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcStockReceiveDSimple> DocumentDetails { get; set; }
    }

    #region Validator

    public class StockReceiveSimple_Add_Validator : AbstractValidator<StockReceiveSimple>
    {
        public StockReceiveSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // The header rules sit inside this condition because each lambda reads through
            // DocumentHeader. Without the guard they would hit a null reference, so a missing
            // header reports only the NotNull failure above.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcStockReceiveMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();


            // Each length rule reads .Length, so it is guarded by a null check and a null value
            // passes. For example, a 21-character RefDocumentNo fails the rule, while exactly 20
            // characters pass.
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            });

            // Each detail row is checked on its own. AcStockReceiveMID is required and may be at
            // most 20 characters, while AcStockID and AcStockUOMID may be null but are
            // length-capped when present.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcStockReceiveMID).NotEmpty();

                DocumentDetails.RuleFor(x => x.AcStockReceiveMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockReceiveMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }

    #endregion Validator
}
