/*
 * Wraps one boolean in an object, exposed as the Result property.
 */
namespace evderel.MagentoModels
{
    public class BoleanResult
    {
        public bool Result { get; set; }
    }
}
