/*
 * Returns all member occupation rows sorted by ID to authenticated callers holding the occupation
 * setup GET permission.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface {
    [Authenticate]
    public class MemberOccupationsService : Service {

        [RequiredPermission("MemberOccupation-Setup.GET")]
        public object Get(MemberOccupations request) {
            return new MemberOccupationsResponse {
                MemberOccupations = Db.Select<AcMemberOccupation>().OrderBy(o => o.AcMemberOccupationID).ToList(),
            };
        }
    }
}
