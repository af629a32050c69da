/*
 * Greets an authenticated caller holding the Hello.GET permission by name.
 */
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class MyServices : Service
    {
        [RequiredPermission("Hello.GET")]
        public object Any(Hello request)
        {
            // A null Name concatenates as empty, giving "Hello, !".
            return new HelloResponse { Result = "Hello, " + request.Name + "!" };
        }
    }
}
