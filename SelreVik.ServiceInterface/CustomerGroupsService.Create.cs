/*
 * Creates a customer group by mapping the request's group to the table type and saving it without
 * its references. It then reads the row back by the ID given in the request and returns it in the
 * response.
 */
using System;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public partial class CustomerGroupsService : Service
    {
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
