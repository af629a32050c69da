/*
 * Holds a currency variant of a simple sales order: one header and a list of detail lines, both
 * marked as data members for serialization.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;
namespace SelreVik.ServiceModel.Types
{
    public class CustomerSalesOrderSimple_Currency
    {
        /// <summary>
        /// DocumentDetails starts as an empty list, so lines can be added to a new order without a
        /// null check.
        /// </summary>
        public CustomerSalesOrderSimple_Currency()
        {
            DocumentDetails = new List<AcCusSalesOrderDSimple_Currency>() ;
        }

        [DataMember]
        public AcCusSalesOrderMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderDSimple_Currency> DocumentDetails { get; set; }
    }
}
