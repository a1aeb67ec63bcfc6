using Xunit;

public class ModelTests
{
    [Fact]
    public void Placeholder() { Assert.True(true); }
}
