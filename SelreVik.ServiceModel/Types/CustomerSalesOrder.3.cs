/*
 * Defines a full and a simple sales order shape, each pairing one header with a list of detail
 * lines, plus a FluentValidation validator class for the simple form.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class CustomerSalesOrder
    {
        /// <summary>
        /// Starting with an empty list lets callers add detail lines straight away; DocumentHeader
        /// has no default and stays null until set.
        /// </summary>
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
    /// This is a class that defines a request for Customer Sales Order Simple
    /// </summary>
    public class CustomerSalesOrderSimple
    {
        /// <summary>
        /// Same empty-list start as the full order, so adding details needs no null check first.
        /// </summary>
        public CustomerSalesOrderSimple()
        {
            DocumentDetails = new List<AcCusSalesOrderDSimple>();
        }

        [DataMember]
        public AcCusSalesOrderMSimple DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusSalesOrderDSimple> DocumentDetails { get; set; }
    }

    public class CustomerSalesOrderSimpleValidator : AbstractValidator<CustomerSalesOrderSimple>
    {
        public CustomerSalesOrderSimpleValidator()
        {
        }
    }
}
