/*
 * Returns every term row, sorted by AcTermID after loading, with no filtering or paging, to
 * authenticated callers holding the Term-Setup GET permission.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;


namespace SelreVik.ServiceInterface
{
    #region TermsService

    [Authenticate]
    public partial class TermsService : Service
    {

        [RequiredPermission("Term-Setup.GET")]
        public object Get(Terms request)
        {

            List<AcTerm> terms = Db.Select<AcTerm>().OrderBy(o =>o.AcTermID).ToList();

            return new TermsResponse
            {
                Terms = terms
            };

        }

    }

    #endregion


}
