/*
 * Returns every member income row, ordered by ID, to authenticated callers holding the income
 * setup GET permission.
 */
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface {
    [Authenticate]
    public class MemberIncomesService : Service {

        [RequiredPermission("MemberIncome-Setup.GET")]
        public object Get(MemberIncomes request) {
            return new MemberIncomesResponse {
                MemberIncomes = Db.Select<AcMemberIncome>().OrderBy(o => o.AcMemberIncomeID).ToList(),
            };
        }
    }
}
