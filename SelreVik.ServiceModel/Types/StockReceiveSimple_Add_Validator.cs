/*
 * Validates a StockReceiveSimple before it is added. The header must exist and carry its key,
 * location and date, optional header texts are length-capped, and each detail line is checked on
 * its own. All rules are registered once in the constructor, and FluentValidation applies them on
 * each Validate call.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Validation;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
	public class StockReceiveSimple_Add_Validator : AbstractValidator<StockReceiveSimple>
    	{
    		public StockReceiveSimple_Add_Validator()
    		{
    
			RuleFor(f => f.DocumentHeader).NotNull();
			// Every header rule sits inside this guard because its lambda reads through
			// DocumentHeader. With a null header only the NotNull error above is reported, instead
			// of a NullReferenceException.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcStockReceiveMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			
			// A null value skips the cap, so only supplied text is measured: 20 characters passes
			// and 21 fails.
			When(x => x.DocumentHeader.RefDocumentNo != null, () =>
			{
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20);
			});
			
			When(x => x.DocumentHeader.DocumentRemark != null, () =>
			{
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100);
			});
			
			When(x => x.DocumentHeader.ExtraRemark1 != null, () =>
			{
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100);
			});
			
			When(x => x.DocumentHeader.ExtraRemark2 != null, () =>
			{
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100);
			});
			
			When(x => x.DocumentHeader.ExtraRemark3 != null, () =>
			{
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100);
			});
			
			When(x => x.DocumentHeader.ExtraRemark4 != null, () =>
			{
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100);
			});
			});

			// ChildRules applies an inline validator to each element. A detail's AcStockReceiveMID
			// must be non-empty and at most 20 characters, while its stock and unit IDs are capped
			// only when present.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
			{
			DocumentDetails.RuleFor(x => x.AcStockReceiveMID).NotEmpty();
			DocumentDetails.When(x => x.AcStockReceiveMID != null, () =>
			{
			DocumentDetails.RuleFor(x => x.AcStockReceiveMID.Length).LessThanOrEqualTo(20);
			});
			DocumentDetails.When(x => x.AcStockID != null, () =>
			{
			DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40);
			});
			DocumentDetails.When(x => x.AcStockUOMID != null, () =>
			{
			DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20);
			});
			});

			
    	}
    }
}
