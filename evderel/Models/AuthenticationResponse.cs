/*
 * Carries the outcome of a sign-in attempt and the matching User.
 */
using evderel.Services;

namespace evderel.Models
{
    public class AuthenticationResponse
    {
        public bool IsAuthenticated { get; set; }
        public User User { get; set; }
    }
}
