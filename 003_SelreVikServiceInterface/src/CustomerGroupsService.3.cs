using System;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public class CustomerGroupsService : Service
    {
        public object Get(CustomerGroups request) 
        {
            return new CustomerGroupsResponse
                {
                    CustomerGroups = Db.Select<AcCusGroup>()
                                       .OrderBy(o => o.AcCusGroupID).ToList()
                };
        }

        public object Post(CreateCustomerGroup request) 
        {
            var custGrp = request.CustomerGroup.ConvertTo<AcCusGroup>();

            Db.Save(custGrp, references: false);
            var addedCustGroup = Db.Single<AcCusGroup>(x => x.AcCusGroupID == request.CustomerGroup.AcCusGroupID);
            
            return new CreateCustomerGroupResponse {
                CustomerGroup = addedCustGroup.ConvertTo<AcCusGroup>()
            };
        }
    }
}
