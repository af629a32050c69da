/*
 * The route gives no verb, so /hello/{Name} matches any verb and binds the segment into Name.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [Route("/hello/{Name}")]
    [TagAttribute(Name = "Utility Module")]
    public class Hello : IReturn<HelloResponse>
    {
        public string Name { get; set; }
    }
}
