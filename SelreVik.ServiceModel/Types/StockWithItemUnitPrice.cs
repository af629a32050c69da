/*
 * Carries one decimal unit price, exposed through a DataMember property for serialization.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class StockWithItemUnitPrice
	{
        [DataMember]
        public decimal ItemUnitPrice { get; set; }
	}
}
