/*
 * Answers a Hello request, sent with any HTTP verb, by greeting the given name.
 */
using ServiceStack;
using SelreVik.ServiceInterface;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    public class MyServices : Service
    {
        public object Any(Hello request)
        {
            return new HelloResponse { Result = "Hello, " + request.Name + "!" };
        }
    }
}
