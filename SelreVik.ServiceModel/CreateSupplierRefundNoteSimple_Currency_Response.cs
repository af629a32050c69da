/*
 * Defines the response for creating a supplier refund note in a currency, carrying the created
 * record and a status. Its constructor sets both members to fresh, non-null instances.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    public class CreateSupplierRefundNoteSimple_Currency_Response
    {
        public CreateSupplierRefundNoteSimple_Currency_Response()
        {
            SupplierRefundNote = new SupplierRefundNoteSimple_Currency();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public SupplierRefundNoteSimple_Currency SupplierRefundNote { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
