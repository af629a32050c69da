/*
 * Validates a SupplierDebitNoteSimple being added, using FluentValidation rules registered once in
 * the constructor. The header must be present, and its debit note, supplier, location and invoice
 * identifiers, date and invoice number must be non-empty. Text fields are capped at 20, 50 or 100
 * characters. Each detail line is checked on its own for a non-empty debit note ID and length
 * limits on its stock and unit IDs.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations;
using SelreVik.ServiceModel.Operations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierDebitNoteSimple_Add_Validator : AbstractValidator<SupplierDebitNoteSimple>
    {
        public SupplierDebitNoteSimple_Add_Validator()
        {
            RuleFor(f => f.DocumentHeader).NotNull();
            // Header field rules sit inside this condition so that a null header yields only the
            // NotNull failure above, rather than a null dereference when reading its properties.
            When(x => x.DocumentHeader != null, () =>
            {
            RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupplierID).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
            RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();
            RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber).NotEmpty();
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID).NotEmpty();
            // Each length rule is guarded by a null check because reading Length of a null string
            // would throw. A null required field fails only its NotEmpty rule, and optional fields
            // such as RefDocumentNo pass when null. Example: a 21-character AcSupplierID fails the
            // limit of 20.
            RuleFor(f => f.DocumentHeader.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupDebitNoteMID != null);
            RuleFor(f => f.DocumentHeader.AcSupplierID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupplierID != null);
            RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
            RuleFor(f => f.DocumentHeader.SupplierInvoiceNumber.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.SupplierInvoiceNumber != null);
            RuleFor(f => f.DocumentHeader.AcSupInvoiceMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcSupInvoiceMID != null);
            RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
            RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
            RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
            RuleFor(f => f.DocumentHeader.DocumentReason.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentReason != null);
            });
            // Child rules run once per detail line, and each failure is reported against that
            // line's index in DocumentDetails.
            RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
            {
                DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID).NotEmpty();
                DocumentDetails.RuleFor(x => x.AcSupDebitNoteMID.Length).LessThanOrEqualTo(20).When(x => x.AcSupDebitNoteMID != null);
                DocumentDetails.RuleFor(x => x.AcStockID.Length).LessThanOrEqualTo(40).When(x => x.AcStockID != null);
                DocumentDetails.RuleFor(x => x.AcStockUOMID.Length).LessThanOrEqualTo(20).When(x => x.AcStockUOMID != null);
            });
        }
    }
}
