/*
 * Serves stock colors under authentication and the color setup GET permission, returning one color
 * by ID or all colors ordered by description. Rows are loaded in full and then paged with Skip and
 * Take.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Text;
using ServiceStack.Configuration;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Login;
namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class StockColorsService : Service
    {
        private int RecordPerPage = 20;
        [RequiredPermission("StockColor-Setup.GET")]
        public SelreVik.ServiceModel.StockColorsResponse Get(SelreVik.ServiceModel.StockColors request)
        {
            // The request size replaces the field value, and the field keeps holding it
            // afterwards.
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int TotalRecords = 0; int TotalRecordsInPage = 0;
            var response = new List<SelreVik.ServiceModel.Types.AcStockColor>();
            List<SelreVik.ServiceModel.Types.AcStockColor> coll = new List<SelreVik.ServiceModel.Types.AcStockColor>();
            if (request.AcStockColorID != null)
            {
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockColor>().Where(o => o.AcStockColorID == request.AcStockColorID).ToList();
            }
            else
            {
                // Sorting by description happens in memory, after all rows are fetched.
                coll = Db.Select<SelreVik.ServiceModel.Types.AcStockColor>().OrderBy(p => p.AcStockColorDesc).ToList();
            }
            if (coll.Count > 0)
            {
                // Page 1 is assumed when none is given, so the first 20 rows come back by default.
                response.AddRange(coll.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                TotalRecords = coll.Count;
                // TotalRecords counts every matched row, while TotalRecordsInPage counts only this
                // slice.
                TotalRecordsInPage = response.Count;
            }
            // Both the empty-table case and the past-the-last-page case end here.
            if (response.Count == 0)
            {
                return new SelreVik.ServiceModel.StockColorsResponse() { };
            }
            else
            {
                return new SelreVik.ServiceModel.StockColorsResponse() { StockColors = response, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
            }
        }
    }
}
