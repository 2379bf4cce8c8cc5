using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ExceptionsTakeTheirMessagesFromTheLibrarysMessageTableByKey()
        {
            Assert.Equal("The matrix is singular.", new MatrixSingularException().Message);
            Assert.Equal("The element is read-only.", new ComponentReadOnlyException().Message);
        }
    }
}
