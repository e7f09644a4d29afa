/*
 * Exposes the app's version and its build identifier as two separate strings.
 */
namespace evderel.Contracts.Services.General
{
    public interface IAppVersion
    {
        string GetVersion();
        string GetBuild();
    }
}
