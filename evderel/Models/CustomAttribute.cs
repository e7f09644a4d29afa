/*
 * Groups small plain data shapes, each with only auto-properties. It holds attribute code and
 * value pairs in two variants, plus profile-related pieces. These are picture data, a minimum age,
 * a device OS, name parts, an image, places lived, and a cover that combines a picture with image
 * offsets.
 */
namespace evderel.Models
{
    public class CustomAttribute
    {
        public string attribute_code { get; set; }
        /// <summary>
        /// Typed as object, so it can hold a value of any type.
        /// </summary>
        public object value { get; set; }
    }

    /// <summary>
    /// Dataclass for products
    /// </summary>
    public class CustomAttribute2
    {
        public string attribute_code { get; set; }
        /// <summary>
        /// Unlike CustomAttribute, the value here is narrowed to a string.
        /// </summary>
        public string value { get; set; }
    }
    public class Picture
    {
        /// <summary>
        /// Wraps Data, which holds the URL and a silhouette flag.
        /// </summary>
        public Data Data { get; set; }
    }

    public class Data
    {
        public bool IsSilhouette { get; set; }
        public string Url { get; set; }
    }
    public class AgeRange
    {
        public int Min { get; set; }
    }

    public class Device2
    {
        public string Os { get; set; }
    }
    public class Name
    {
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
    }
    public class Image
    {
        public string Url { get; set; }
        public bool IsDefault { get; set; }
    }

    public class Cover2
    {
        public string Layout { get; set; }
        public Picture CoverPhoto { get; set; }
        /// <summary>
        /// Pairs with CoverPhoto to give the top and left offsets of the cover image.
        /// </summary>
        public Coverinfo CoverInfo { get; set; }
    }
    public class Coverinfo
    {
        public int TopImageOffset { get; set; }
        public int LeftImageOffset { get; set; }
    }
    public class Placeslived
    {
        public string Value { get; set; }
        public bool Primary { get; set; }
    }

    
}
