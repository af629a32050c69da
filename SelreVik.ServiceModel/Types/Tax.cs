/*
 * Holds a tax master record with its effective-as entries; the constructor starts that list empty,
 * so adding to it needs no null check.
 */
using ServiceStack;
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class Tax
    {
        public AcTax TaxMaster { get; set; }
        public List<AcTaxEffectiveAs> TaxEffectiveAs { get; set; }

        public Tax()
        {
            TaxEffectiveAs = new List<AcTaxEffectiveAs>();
        }
    }
}
