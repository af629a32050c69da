/*
 * Data contract pairing one write-off header with its detail lines; the constructor starts details
 * as an empty list, never null.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SelreVik.ServiceModel.Types
{
public class StockWriteOffSimple
{
    public StockWriteOffSimple()
    {
        this.DocumentDetails = new List<AcStockWriteOffDSimple>();
    }
    [DataMember()] public AcStockWriteOffMSimple DocumentHeader { get; set; }
    [DataMember()] public List<AcStockWriteOffDSimple> DocumentDetails { get; set; }
}
}
