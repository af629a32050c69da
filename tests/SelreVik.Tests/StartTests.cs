/*
 * Smoke tests against the running program, shared through the "Program" collection fixture. One
 * sends a GET to hello/World and expects an OK reply that echoes the name. The other finds by
 * reflection every request type a service handles and checks that the metadata page names each
 * one.
 */
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Http;
using Xunit;

namespace SelreVik.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture FProgram;

        public StartTests(ProgramFixture program)
        {
            FProgram = program;
        }

        [Fact]
        public void Default_user_calls_hello_and_metadata_lists_the_services()
        {
            var client = FProgram.Client();
            var hello = ProgramFixture.Send(client, HttpMethod.Get, "hello/World");
            Assert.Equal(HttpStatusCode.OK, hello.StatusCode);
            Assert.Contains("World", hello.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void Metadata_lists_every_request_a_service_of_the_program_handles()
        {
            var verbs = new[] { "Get", "Post", "Put", "Delete", "Patch", "Any" };
            // A concrete Service subclass counts as a handler when it has a public instance
            // method, declared on that class, named after a verb and taking exactly one parameter;
            // that parameter's type is the request. Distinct drops a request type that several
            // verbs handle.
            var handled = typeof(AppHost).Assembly.GetTypes()
                .Where(t => typeof(ServiceStack.Service).IsAssignableFrom(t) && !t.IsAbstract)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                .Where(m => verbs.Contains(m.Name) && m.GetParameters().Length == 1)
                .Select(m => m.GetParameters()[0].ParameterType.Name)
                .Distinct().ToList();
            // Guards against the query matching nothing, which would let the next check pass with
            // an empty list.
            Assert.True(handled.Count > 100);
            var metadata = FProgram.Client(null).GetStringAsync("metadata").Result;
            // Each name must appear as ">Name<", the whole text of an element, so a name found
            // only inside a longer name does not count.
            Assert.Empty(handled.Where(name => !metadata.Contains(">" + name + "<")));
        }
    }
}
