/*
 * Answers a Hello request on any HTTP verb with a greeting built from its Name.
 */
using ServiceStack;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class MyServices : Service
    {
        [RequiredPermission("Hello.GET")]
        public object Any(Hello request)
        {
            // A null Name concatenates as empty, which gives "Hello, !".
            return new HelloResponse { Result = "Hello, " + request.Name + "!" };
        }
    }
}
