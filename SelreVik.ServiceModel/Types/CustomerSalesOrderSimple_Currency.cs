/*
 * Holds a currency-variant sales order as one header and a list of detail lines; the constructor
 * starts the list empty so lines can be appended directly.
 */
using System.Runtime.Serialization;
using ServiceStack;
using System.Collections.Generic;
 
namespace SelreVik.ServiceModel.Types
{	
	public class CustomerSalesOrderSimple_Currency
	{
		
        public CustomerSalesOrderSimple_Currency()
	    {
			 DocumentDetails = new List<AcCusSalesOrderDSimple_Currency>();
		}

		[DataMember]	
		public AcCusSalesOrderMSimple_Currency DocumentHeader { get ; set; }
        
		[DataMember]			
		public List<AcCusSalesOrderDSimple_Currency> DocumentDetails { get ; set; }
        
	}
}
