/*
 * Models a debit note as one header plus a list of detail lines, with a FluentValidation validator
 * that defines no rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.CustomerDebitNote;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerDebitNoteSimple
    {
        public CustomerDebitNoteSimple() 
        {
            // Starts details as an empty list so lines can be added without a null check, while
            // the header stays null until assigned.
            this.DocumentDetails = new List<AcCusDebitNoteDSimple>();
        }

        [DataMember]
        public AcCusDebitNoteMSimple DocumentHeader { get; set; }
        [DataMember]
        public List<AcCusDebitNoteDSimple> DocumentDetails { get; set; }
    }

    public class CustomerDebitNoteSimpleValidator : AbstractValidator<CustomerDebitNoteSimple> 
    {
        /// <summary>
        /// With no rules registered, validation reports every instance as valid.
        /// </summary>
        public CustomerDebitNoteSimpleValidator() 
        {
        }
    }
}
