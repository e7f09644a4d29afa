/*
 * Bundles a success flag with an error description and a content string.
 */
namespace evderel.Utility
{
    public class OpResult
    {
        public bool bResult;
        public string ErrorDesc;
        public string Content;
    }
}
