/*
 * Declares FluentValidation rules for supplier data and a serializable supplier wrapper. The
 * refund note validator checks that the header exists, that its required keys are present and that
 * its text fields fit their length caps. It then checks each detail line's keys and its total
 * price. The supplier validator requires a supplier ID and name on the wrapped record.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using SelreVik.ServiceModel.Types.SupplierRefundNote;
namespace SelreVik.ServiceModel.Types
{
     /// <summary>
     /// Validates a supplier refund note before it is added: the header rules and the per-line
     /// rules run independently, so failures from both are reported together.
     /// </summary>
     public class SupplierRefundNoteSimple_Currency_Add_Validator: AbstractValidator<SupplierRefundNoteSimple_Currency>
     {
          public SupplierRefundNoteSimple_Currency_Add_Validator()
          {

               RuleFor(f => f.DocumentHeader).NotNull();
               // Every header rule sits inside this guard, because they all read through
               // DocumentHeader and would throw on a null header; the NotNull rule above reports
               // that case instead.
               When(x => x.DocumentHeader != null, () =>
               {
               RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID).NotEmpty();
               RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
               RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
               RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
               RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber).NotEmpty();
               RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
               RuleFor(f => f.DocumentHeader.DocumentReason).NotEmpty();
                           

               // Length checks skip null values, since reading Length on null would throw; the
               // NotEmpty rules above already report missing values, so a null ID produces one
               // error, not a crash.
               RuleFor(f => f.DocumentHeader.AcSupRefundNoteMID.Length)
               .When(x => x.DocumentHeader.AcSupRefundNoteMID != null).LessThanOrEqualTo(20);
               RuleFor(f => f.DocumentHeader.AcSupplierID.Length)
               .When(x => x.DocumentHeader.AcSupplierID != null).LessThanOrEqualTo(20);
               RuleFor(f => f.DocumentHeader.AcLocationID.Length)
               .When(x => x.DocumentHeader.AcLocationID != null).LessThanOrEqualTo(20);
               
               RuleFor(f => f.DocumentHeader.SupplierRefundNoteNumber.Length)
               .When(x => x.DocumentHeader.SupplierRefundNoteNumber != null).LessThanOrEqualTo(20);
               RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length)
               .When(x => x.DocumentHeader.AcSupInvoiceMID != null).LessThanOrEqualTo(20);

               RuleFor(f => f.DocumentHeader.DocumentReason.Length)
               .When(x => x.DocumentHeader.DocumentReason != null).LessThanOrEqualTo(100);

              

               // These header fields have no NotEmpty rule, so they may be null or empty; only
               // their length is capped, at 50 for the reference number and 100 for each remark.
               RuleFor(f => f.DocumentHeader.RefDocumentNo.Length)
               .When(x => x.DocumentHeader.RefDocumentNo != null).LessThanOrEqualTo(50);
               RuleFor(f => f.DocumentHeader.DocumentRemark.Length)
               .When(x => x.DocumentHeader.DocumentRemark != null).LessThanOrEqualTo(100);
               RuleFor(f => f.DocumentHeader.ExtraRemark1.Length)
               .When(x => x.DocumentHeader.ExtraRemark1 != null).LessThanOrEqualTo(100);
               RuleFor(f => f.DocumentHeader.ExtraRemark2.Length)
               .When(x => x.DocumentHeader.ExtraRemark2 != null).LessThanOrEqualTo(100);
               RuleFor(f => f.DocumentHeader.ExtraRemark3.Length)
               .When(x => x.DocumentHeader.ExtraRemark3 != null).LessThanOrEqualTo(100);
               RuleFor(f => f.DocumentHeader.ExtraRemark4.Length)
               .When(x => x.DocumentHeader.ExtraRemark4 != null).LessThanOrEqualTo(100);
         
               RuleFor(f => f.DocumentHeader.DocumentReason.Length)
               .When(x => x.DocumentHeader.DocumentReason != null).LessThanOrEqualTo(100);
               });

      

               // Each detail line needs its own refund note ID, and its total must exactly equal
               // quantity times unit price, rounded to two places with midpoints away from zero,
               // minus the discount: quantity 1 at 2.125 rounds to 2.13, and with a discount of
               // 0.13 the total must be 2.00.
               RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails => {

                    DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID).NotEmpty();
                    DocumentDetails.RuleFor(x => x.AcSupRefundNoteMID.Length)
                    .When(x => x.AcSupRefundNoteMID != null).LessThanOrEqualTo(20);

                    // The stock ID and stock unit ID are optional; only their lengths are capped.
                    DocumentDetails.RuleFor(x => x.AcStockID.Length)
                    .When(x => x.AcStockID != null).LessThanOrEqualTo(40);
                   


                    DocumentDetails.RuleFor(x => x.AcStockUOMID.Length)
                    .When(x => x.AcStockUOMID != null).LessThanOrEqualTo(20);
                   
            
                    
                     //Ensure Gross is equal to Quantity * UnitPrice - Discount
                    DocumentDetails.RuleFor(x => x.ItemTotalPrice).Equal(x => Math.Round(x.ItemQuantity * x.ItemUnitPrice, 2, MidpointRounding.AwayFromZero) - x.ItemDiscountAmount);
                    
               });

          }
     }



     /// <summary>
     /// Only SupplierRecord is marked as a data member, so it is the only property in the
     /// serialized contract.
     /// </summary>
     [DataContract]
    public class SupplierSimple
    {
        public SupplierSimple() { }
        [DataMember] public AcSupplierSimple SupplierRecord { get; set; }
    }

     /// <summary>
     /// Requires a non-empty supplier ID and supplier name on the wrapped record.
     /// </summary>
     public class SupplierSimpleValidator : AbstractValidator<SupplierSimple>
     {
          public SupplierSimpleValidator()
          {

                RuleFor(f => f.SupplierRecord.AcSupplierID).NotEmpty();

                RuleFor(f => f.SupplierRecord.AcSupplierName).NotEmpty();
            }
     }

      public class SupplierSimple_Add_Validator: AbstractValidator<SupplierSimple>
     {
          public SupplierSimple_Add_Validator()
          {
 
          }
     }

    
}
