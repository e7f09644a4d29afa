// Stands in for the store's Magento 2 REST server: `dotnet run --project stubs/MagentoServer -- --urls http://127.0.0.1:5080`.
namespace MagentoServer;

internal static class Program
{
    static async Task Main(string[] args)
    {
        var app = MagentoServerApp.Build(args);
        await app.StartAsync();
        Console.WriteLine("MagentoServer listening on " + string.Join(", ", app.Urls));
        await app.WaitForShutdownAsync();
    }
}
