/*
 * Row shape for e-invoice address states. EInvoiceStateHelper reads it filtered by country id and
 * IsActive 'Y', keying state ids by normalized description.
 */
using System;

namespace SelreVik.ServiceInterface.Helpers
{
    public class AcEInvoiceAddressState
    {
        public string AcEInvoiceAddressStateID { get; set; }

        public string AcEInvoiceAddressStateDesc { get; set; }

        public string AcEInvoiceAddressCountryID { get; set; }

        public string IsActive { get; set; }

        public string CreateBy { get; set; }

        public DateTime CreateDate { get; set; }

        public string EditBy { get; set; }

        public DateTime EditDate { get; set; }

        public int Stamp { get; set; }
    }
}
