/*
 * Holds one rotator entry made of an image string, Sku, Id and Name.
 */
namespace evderel.Models
{
    public class RotatorModel
    {
        /// <summary>
        /// Sets only Image. Sku and Name stay null and Id stays zero until assigned.
        /// </summary>
        public RotatorModel(string imagestr)
        {
            this.Image = imagestr;
        }

        /// <summary>
        /// Leaves every member at its default, for creation through object initializers.
        /// </summary>
        public RotatorModel()
        {
        }

        private string _image;

        public string Image
        {
            get => _image;
            set => _image = value;
        }

        private string _sku;

        public string Sku
        {
            get { return _sku; }
            set { _sku = value; }
        }

        public int Id { get; set; }
        public string Name { get; set; }
    }
}
