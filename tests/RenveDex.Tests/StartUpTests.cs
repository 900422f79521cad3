using System;
using RenveDex.Extensions;
using Xunit;

namespace RenveDex.Tests
{
    public class StartUpTests
    {
        // Job 4: App reads the PIN of an evmevo://meeting link with URIExtension.GetParams.
        [Fact]
        public void MeetingLinkYieldsItsPin()
        {
            var parameters = new Uri("evmevo://meeting?pin=12%2034&&name=&x").GetParams();

            Assert.Equal("12 34", parameters["pin"]);
            Assert.Equal("", parameters["name"]);
            Assert.False(parameters.ContainsKey("x"));
            Assert.Empty(new Uri("evmevo://meeting").GetParams());
        }
    }
}
