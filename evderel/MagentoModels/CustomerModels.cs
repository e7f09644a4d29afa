using evderel.Models;

namespace evderel.MagentoModels
{
    /// <summary>
    /// Body of the customer create and update calls.
    /// </summary>
    public class CustomerRootObject
    {
        public Customer customer { get; set; }
        public string password { get; set; }
    }

    public class CreateNewCustomerResult
    {
        public int id { get; set; }
        public string email { get; set; }
    }

    public class UserTokenResult
    {
        public string Token { get; set; }
    }
}
