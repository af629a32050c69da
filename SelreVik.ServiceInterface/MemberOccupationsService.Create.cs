/*
 * Creates a member occupation. The request item is converted to the persisted type, saved and
 * fetched again by its saved id, then converted back and wrapped in a
 * CreateMemberOccupationResponse.
 */
using ServiceStack;
using System;
using System.Linq;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    public partial class MemberOccupationsService : Service
    {
        public object Post(CreateMemberOccupation request)
        {
            var memberOccupation = request.MemberOccupation.ConvertTo<AcMemberOccupation>();
            Db.Save(memberOccupation);

            // Reading back uses the id of the saved row, which Save fills in for a new insert.
            var savedId = memberOccupation.AcMemberOccupationID;
            // Single returns the first row matching the predicate, so the response carries the
            // values as stored rather than the request's copy.
            var newMemberOccupation = Db.Single<AcMemberOccupation>(x => x.AcMemberOccupationID == savedId);
            var response = new CreateMemberOccupationResponse
            {
                MemberOccupation = newMemberOccupation.ConvertTo<ServiceModel.Types.AcMemberOccupation>()
            };
            return response;
        }
    }
}
