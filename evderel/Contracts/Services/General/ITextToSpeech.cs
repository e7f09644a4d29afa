/*
 * Speaks the given text aloud.
 */
namespace evderel.Contracts.Services.General
{
    public interface ITextToSpeech
    {
        void ReadText(string text);
    }
}
