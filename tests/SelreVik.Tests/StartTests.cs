using System.Net;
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
            var metadata = client.GetStringAsync("metadata").Result;
            Assert.Contains("CustomerAreas", metadata);
        }
    }
}
