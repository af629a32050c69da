/*
 * Lists every member occupation row by ascending ID for authenticated users granted the
 * MemberOccupation-Setup GET permission.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class MemberOccupationsService : Service
    {
        [RequiredPermission("MemberOccupation-Setup.GET")]
        public object Get(MemberOccupations request)
        {
            // The list is wrapped in a response DTO, which ServiceStack serializes in the format
            // the client asked for.
            return new MemberOccupationsResponse
            {
                MemberOccupations = Db.Select<AcMemberOccupation>().OrderBy(o => o.AcMemberOccupationID).ToList()
            };
        }
    }
}
