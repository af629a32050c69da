/*
 * Serves the full member ethnic list, ordered by ID, to authenticated users who hold the matching
 * GET permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class MemberEthnicsService : Service
    {
        [RequiredPermission("MemberEthnic-Setup.GET")]
        public object Get(MemberEthnics request)
        {
            // Ordering by ID gives clients a fixed order instead of whatever order the query
            // returns.
            return new MemberEthnicsResponse
            {
                MemberEthnics = Db.Select<AcMemberEthnic>().OrderBy(o => o.AcMemberEthnicID).ToList()
            };
        }
    }
}
