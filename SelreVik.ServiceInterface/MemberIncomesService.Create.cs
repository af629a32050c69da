using ServiceStack;
using System;
using System.Linq;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    public partial class MemberIncomesService : Service
    {
        public object Post(CreateMemberIncome request)
        {
            // The request model is converted to the table type, and Save inserts or updates it by
            // primary key.
            var memberIncome = request.MemberIncome.ConvertTo<AcMemberIncome>();
            Db.Save(memberIncome);

            // The row is looked up again by the saved id, which Save fills in when the database
            // assigns one.
            var newMemberIncome = Db.Single<AcMemberIncome>(x => x.AcMemberIncomeID == memberIncome.AcMemberIncomeID);
            var response = new CreateMemberIncomeResponse
            {
                MemberIncome = newMemberIncome.ConvertTo<ServiceModel.Types.AcMemberIncome>()
            };
            return response;
        }
    }
}
