/*
 * Checks a StockTakeSimple for the add operation, with the same structure as the stock-receive
 * rules: a required header holding key, location and date, capped optional texts, and per-line
 * checks on the details.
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
	public class StockTakeSimple_Add_Validator : AbstractValidator<StockTakeSimple>
    	{
    		public StockTakeSimple_Add_Validator()
    		{
    
			RuleFor(f => f.DocumentHeader).NotNull();
			// Guarding on the header keeps the nested lambdas from dereferencing null. A missing
			// header yields only the NotNull failure from the preceding rule.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcStockTakeMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
			
			When(x => x.DocumentHeader.RefDocumentNo != null, () =>
			{
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(20);
			});
			
			// Each remark field is measured only when set, so null passes. With the limit of 100,
			// a 101-character remark is rejected.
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

			// Each detail line is validated by its own child rule set. AcStockTakeMID is required
			// and capped at 20, AcStockID at 40 and AcStockUOMID at 20, and the last two are
			// checked only when not null.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
			{
			DocumentDetails.RuleFor(x => x.AcStockTakeMID).NotEmpty();
			DocumentDetails.When(x => x.AcStockTakeMID != null, () =>
			{
			DocumentDetails.RuleFor(x => x.AcStockTakeMID.Length).LessThanOrEqualTo(20);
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
