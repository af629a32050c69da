/*
 * Returns all member ethnic rows ordered by ID to authenticated callers with the setup GET
 * permission.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface {
    [Authenticate]
    public class MemberEthnicsService : Service {

        [RequiredPermission("MemberEthnic-Setup.GET")]
        public object Get(MemberEthnics request) {
            return new MemberEthnicsResponse {
                MemberEthnics = Db.Select<AcMemberEthnic>().OrderBy(o => o.AcMemberEthnicID).ToList()
            };
        }
    }
}
