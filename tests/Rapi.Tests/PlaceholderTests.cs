using Xunit;
using com.prideren.rapi;

namespace Rapi.Tests
{
    public class BuildTests
    {
        [Fact]
        public void LibraryLoads()
        {
            Assert.Equal(1, (int) ConnectionId.MarketData);
        }
    }
}
