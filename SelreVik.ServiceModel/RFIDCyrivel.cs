/*
 * Declares ServiceStack DTOs for RFID stock records: one GET request that serves three routes, and
 * a POST request that creates a record. The route that matched decides which request property is
 * filled: Page for the page route, RFIDSerialNumber for the serial route, and neither for the bare
 * list route. Both response types start with non-null members, so handlers can fill them in place.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using SelreVik.ServiceModel.Types;
namespace SelreVik.ServiceModel
{
    #region RFIDCyrivelStocks - GET RFIDCyrivelStocks

    // API to get a page of RFID Serial Number by page number. 

    // API to get Serial Number by given RFIDSerialNumber

    [Api("RFID Cyrivel Stocks API")]
    [Tag("Utility Module")]
    [Route("/RFIDCyrivelStocks", "GET")]
    [Route("/RFIDCyrivelStocks/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
    [Route("/RFIDCyrivelStocks/simple/RFIDCyrivelStock/{RFIDSerialNumber}", "GET", Summary = "Get a record by given a Serial Number", Notes = "Header and Detail record would be return if found.")]
    public class RFIDCyrivelStocks : IReturn<RFIDCyrivelStocksResponse>
    {
        /// <summary>
        /// Nullable, so the bare /RFIDCyrivelStocks route leaves it null, which keeps "no page
        /// requested" apart from any page number a client sends.
        /// </summary>
        public int? Page { get; set; }

        /// <summary>
        /// Set only by the serial-number route and null on the other two GET routes.
        /// </summary>
        public string RFIDSerialNumber { get; set; }
    }


    public class RFIDCyrivelStocksResponse : IHasResponseStatus
    {
        public RFIDCyrivelStocksResponse()
        {
            ResponseStatus = new ResponseStatus();
            // Starts empty, so a lookup that finds nothing serializes as an empty list rather than
            // null, unless the handler replaces the list.
            RFIDCyrivelStock = new List<RFIDCyrivelStock>();
        }

        public List<RFIDCyrivelStock> RFIDCyrivelStock { get; set; }
        public ResponseStatus ResponseStatus { get; set; }        
    }
    #endregion

    #region CreateRFIDCyrivelStocks - POST RFIDCyrivelStocks
    // Version : 1.0

    [Api("RFID Cyrivel Stocks API")]
    [Tag("Utility Module")]
    [Route("/RFIDCyrivelStocks", "POST", Summary = "Create a record for RFID Cyrivel Stock", Notes = "AcRFIDCyrivelStockCompanyID is a primary key")]
    public class CreateRFIDCyrivelStocks 
    {
        public RFIDCyrivelStock RFIDCyrivelStock { get; set; }
    }

    public class CreateRFIDCyrivelStockResponse
    {
        public CreateRFIDCyrivelStockResponse()
        {
            // Pre-filled, so the create handler can copy the saved record's values into it without
            // a null check.
            this.RFIDCyrivelStocks = new RFIDCyrivelStock();
            ResponseStatus = new ResponseStatus();
        }

        [DataMember]
        public RFIDCyrivelStock RFIDCyrivelStocks { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion
}
