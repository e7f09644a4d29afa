/*
 * Holds a username and password as public fields, not properties.
 */
namespace evderel.Models {
   public class LoginData
    {
        public string username;
        public string password;
        
    }
}
