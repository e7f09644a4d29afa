/*
 * Starts a phone call; the method takes no number, so the implementation decides whom to call.
 */
namespace evderel.Contracts.Services.General
{
    public interface IPhoneService
    {
        void MakePhoneCall();
    }
}
