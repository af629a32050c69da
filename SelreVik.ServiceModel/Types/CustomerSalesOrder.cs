/*
 * Defines the payloads for a customer sales order, each a header plus detail lines. One form uses
 * the AcCusSalesOrderM/D types, and the other uses their Simple counterparts. Constructors start
 * the detail list empty, and the header stays null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class CustomerSalesOrder
    {

        public CustomerSalesOrder()
        {
            DocumentDetails = new List<AcCusSalesOrderD>();
        }

        [DataMember]
        public AcCusSalesOrderM DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderD> DocumentDetails { get; set; }
    }
    /// <summary>
    /// The Simple form uses AcCusSalesOrderMSimple and AcCusSalesOrderDSimple in place of the types
    /// used by CustomerSalesOrder.
    /// </summary>
    public class CustomerSalesOrderSimple
    {

        public CustomerSalesOrderSimple()
        {
            DocumentDetails = new List<AcCusSalesOrderDSimple>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderDSimple> DocumentDetails { get; set; }
    }
    /// <summary>
    /// Declares no rules, so any CustomerSalesOrderSimple passes it, including one with a null
    /// header.
    /// </summary>
    public class CustomerSalesOrderSimpleValidator : AbstractValidator<CustomerSalesOrderSimple>
    {
        public CustomerSalesOrderSimpleValidator()
        {
        }
    }
}
