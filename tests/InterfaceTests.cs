using System.Net.Http;
using Xunit;

public class InterfaceTests
{
    [Fact]
    public void WebHostStarts()
    {
        var (host, url) = Programs.StartInterface(Programs.NewFolder());
        host.Kill(true);
        Assert.StartsWith("http://127.0.0.1:", url);
    }
}
