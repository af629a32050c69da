/*
 * A ServiceStack service whose Authenticate attribute makes ServiceStack reject unauthenticated
 * callers before any of its requests run.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types.CustomerDeliveryOrder;
using SelreVik.ServiceModel.Types;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public partial class CustomerDeliveryOrdersSimpleService : Service
    {
       /// <summary>
       /// Set to 20 for each new instance.
       /// </summary>
       int RecordPerPage = 20;

        public CustomerDeliveryOrdersSimpleService()
        {
        }
    }
}
