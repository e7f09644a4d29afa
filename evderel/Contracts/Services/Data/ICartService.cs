/*
 * An empty contract that AppContainer maps to CartService as one shared instance.
 */
namespace evderel.Contracts.Services.Data
{
    public interface ICartService
    {
    }
}
