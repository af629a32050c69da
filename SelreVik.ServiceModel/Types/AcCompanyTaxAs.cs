/*
 * Maps a company and a tax ID to a ledger account number and an MSIC code, together with audit
 * fields and a Stamp string. Both dates are non-nullable, so unset ones read as DateTime.MinValue.
 */
using System;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace SelreVik.ServiceModel.Types
{
    public class AcCompanyTaxAs
    {        
        public string AcCompanyTaxAsID { get; set; }

        public string AcCompanyID { get; set; }

        public string AcTaxID { get; set; }

        public string AccountNo { get; set; }

        public string CreateBy { get; set; }

        public DateTime CreateDate { get; set; }

        public string EditBy { get; set; }

        public DateTime EditDate { get; set; }

        public string Stamp { get; set; }

        public string MSICCode { get; set; } //MSIC code 
    }
}
