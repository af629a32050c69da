/*
 * Pages through stock colors for authenticated callers granted the color GET permission. Rows are
 * all read into memory, reduced to one ID or ordered by description, and then the requested page
 * and its counts are returned.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [ServiceStack.Authenticate]
    public class StockColorsService : Service
    {
        private int RecordPerPage = 20;

        [RequiredPermission("StockColor-Setup.GET")]
        public StockColorsResponse Get(StockColors request)
        {
            RecordPerPage = request.RecordsPerPage ?? RecordPerPage;
            int totalRecords = 0;
            int recordsInPage = 0;
            List<AcStockColor> AcStockColorData = new List<AcStockColor>();
            List<AcStockColor> AcStockColor = new List<AcStockColor>();
            if (request.AcStockColorID != null)
                AcStockColor = Db.Select<AcStockColor>().Where(o => o.AcStockColorID == request.AcStockColorID).ToList();
            else
                AcStockColor = Db.Select<AcStockColor>().OrderBy(p => p.AcStockColorDesc).ToList();
            // Counts stay 0 when nothing matched, and the empty-data check below then returns a
            // bare response.
            if (AcStockColor.Count > 0)
            {
                // With 10 per page and page 2, this skips 10 and takes up to 10, so 15 colors
                // leave 5 here while the total reports 15.
                AcStockColorData.AddRange(AcStockColor.Skip(((request.Page ?? 1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                totalRecords = AcStockColor.Count;
                recordsInPage = AcStockColorData.Count;
            }

            if (AcStockColorData.Count == 0) return new StockColorsResponse();
            var response = new StockColorsResponse { StockColors = AcStockColorData, TotalRecords = totalRecords, TotalRecordsInPage = recordsInPage };
            return response;
        }
    }
}
