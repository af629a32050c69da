/*
 * Validates a supplier purchase order add request with FluentValidation, all rules being built
 * once in the constructor. Header rules form one group guarded by a non-null check. Inside it,
 * four fields are required and each string field gets a maximum length. Each optional string is
 * length-checked only when it is set, so a null never reaches a Length read. Detail lines are
 * checked one by one through child rules, and each line is judged on its own.
 */
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
    //Validators
    public class SupplierPurchaseOrderSimple_Add_Validator : AbstractValidator<SupplierPurchaseOrderSimple>
    {
        /// <summary>
        /// Header rules run only when DocumentHeader is present; a request without one fails NotNull.
        /// </summary>
        public SupplierPurchaseOrderSimple_Add_Validator()
        {
            // The When block below is what keeps the nested rules from reading fields through a
            // null header; NotNull alone would still let those lambdas run and dereference null.
            RuleFor(f => f.DocumentHeader).NotNull();
            When(x => x.DocumentHeader != null, () =>
            {
            // On strings, NotEmpty rejects null, empty and whitespace-only values; on the two
            // dates it rejects null or the type's default value.
            RuleFor(f => f.DocumentHeader.AcSupPurchaseOrderMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.DeliveryDate).NotEmpty();
            // The Length rules skip a missing MID or location ID, which NotEmpty above flags.
            RuleFor(f2 => f2.DocumentHeader.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupPurchaseOrderMID != null);
            RuleFor(f2 => f2.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            // Each optional field is checked only when non-null, so omitting it passes. A
            // 100-character DocumentRemark passes and a 101-character one fails.
            When(x => x.DocumentHeader.RefDocumentNo != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50);
            });

            When(x => x.DocumentHeader.DocumentRemark != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark1 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark2 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark3 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ExtraRemark4 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100);
            });

            // ShipToShipVia has a 20-character limit, unlike the 100-character limit on the
            // contact and phone fields.
            When(x => x.DocumentHeader.ShipToShipVia != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToShipVia.Length).LessThanOrEqualTo(20);
            });

            When(x => x.DocumentHeader.ShipToAddress1 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToAddress1.Length).LessThanOrEqualTo(4086);
            });

            When(x => x.DocumentHeader.ShipToAddress2 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToAddress2.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToAddress3 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToAddress3.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToAddress4 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToAddress4.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToPhone1 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToPhone1.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToPhone2 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToPhone2.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToFax != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToFax.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToContact1 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToContact1.Length).LessThanOrEqualTo(100);
            });

            When(x => x.DocumentHeader.ShipToContact2 != null, () =>
            {
                RuleFor(f2 => f2.DocumentHeader.ShipToContact2.Length).LessThanOrEqualTo(100);
            });
            });

            // The child rules run once per element, so an empty DocumentDetails list adds no
            // errors and a header-only order can pass.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                // Each line must carry its own MID of at most 20 characters; nothing here compares
                // it with the header's MID.
                DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID).NotEmpty();
                DocumentDetails.When(x => x.AcSupPurchaseOrderMID != null, () =>
                {
                    DocumentDetails.RuleFor(x => x.AcSupPurchaseOrderMID.Length).LessThanOrEqualTo(20);
                });

                // Stock ID (up to 40 characters) and unit-of-measure ID (up to 20) are optional on
                // a line and are length-checked only when present.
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
