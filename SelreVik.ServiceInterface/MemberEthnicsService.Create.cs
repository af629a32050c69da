/*
 * Creates a member ethnic record. The request's item is converted and saved, the stored row is
 * read back, and it is returned in the service-model shape so the caller sees database-filled
 * values.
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
    public partial class MemberEthnicsService : Service
    {
        public object Post(CreateMemberEthnic request)
        {
            // ConvertTo copies properties with matching names from the request's item into the
            // persisted AcMemberEthnic type.
            var memberEthnic = request.MemberEthnic.ConvertTo<AcMemberEthnic>();
            Db.Save(memberEthnic);

            // The row is read back by the id assigned on save.
            var newMemberEthnic = Db.Single<AcMemberEthnic>(x => x.AcMemberEthnicID == memberEthnic.AcMemberEthnicID);
            var response = new CreateMemberEthnicResponse
            {
                MemberEthnic = newMemberEthnic.ConvertTo<ServiceModel.Types.AcMemberEthnic>()
            };
            return response;
        }
    }
}
