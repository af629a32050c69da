/*
 * Creates a customer UD group. The request's group is converted to the AcCusUDGroup type, saved
 * with OrmLite and read back from the database, then returned in a CreateCustomerUDGroupResponse
 * after conversion to the service-model type.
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
    public partial class CustomerUDGroupsService : Service
    {
        public object Post(CreateCustomerUDGroup request)
        {
            var customerUDGroup = request.CustomerUDGroup.ConvertTo<AcCusUDGroup>();
            // Save inserts or updates depending on the primary key.
            Db.Save(customerUDGroup);

            var newCustomerUDGroup = Db.Single<AcCusUDGroup>(x => x.AcCusUDGroupID == request.CustomerUDGroup.AcCusUDGroupID);
            var response = new CreateCustomerUDGroupResponse
            {
                CustomerUDGroup = newCustomerUDGroup.ConvertTo<ServiceModel.Types.AcCusUDGroup>()
            };
            return response;
        }

    }
}
