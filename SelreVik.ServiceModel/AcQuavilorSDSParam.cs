/*
 * Settings row for a company's Quavilor SDS link, mapped by ServiceStack OrmLite to table
 * AcQuavilorSDSParam and keyed by a string ID. The flags are strings, not booleans, so callers
 * compare text values.
 */
using ServiceStack.DataAnnotations;
using System;

namespace SelreVik.ServiceModel
{
    [Alias("AcQuavilorSDSParam")]
    public class AcQuavilorSDSParam
    {
        [PrimaryKey]
        public string AcQuavilorSDSParamID { get; set; }
        public string AcCompanyID { get; set; }
        public string IsStaging { get; set; }
        public string IsEnableSDSIntegration { get; set; }
        public string StockUDFGroup1 { get; set; }
        public string CreateBy { get; set; }
        public DateTime? CreateDate { get; set; }
        public string EditBy { get; set; }
        public DateTime? EditDate { get; set; }
        public int Stamp { get; set; }
    }
}
