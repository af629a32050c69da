/*
 * Saves the posted customer area and returns the row as read back from the database.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using System.Linq;
using ServiceStack.OrmLite;
using Types = SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    public partial class CustomerAreasService : Service
    {
        public object Post(CreateCustomerArea request)
        {
            var model = request.CustomerArea.ConvertTo<Types.AcArea>();
            Db.Save<Types.AcArea>(model);
            // The read-back matches on the ID sent in the request, not on the saved model.
            var r = Db.Single<Types.AcArea>(x=>x.AcAreaID==request.CustomerArea.AcAreaID);
            return new CreateCustomerAreaResponse {CustomerArea = r.ConvertTo<Types.AcArea>() };
        }
    }
}
