/*
 * Returns all member income rows sorted by ID, only to authenticated callers with the
 * MemberIncome-Setup GET permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class MemberIncomesService : Service
    {
        /// <summary>
        /// Handles HTTP GET for the MemberIncomes request DTO; no request fields are read, so the
        /// whole table is returned.
        /// </summary>
        [RequiredPermission("MemberIncome-Setup.GET")]
        public object Get(MemberIncomes request)
        {
            return new MemberIncomesResponse
            {
                MemberIncomes = Db.Select<AcMemberIncome>().OrderBy(o => o.AcMemberIncomeID).ToList()
            };
        }
    }
}
