/*
 * Reply type for Hello, carrying a single result string.
 */
namespace SelreVik.ServiceModel
{
    public class HelloResponse {
        public string Result { get; set; }
    }
}
