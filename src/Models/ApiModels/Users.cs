/*
 * A user as the API returns one, with role names as plain strings, and the user name and password
 * that the sign-in request posts as JSON.
 */
namespace FiscalDrive.Models.ApiModels
{
    public class MyData { }
}

namespace FiscalDrive.Models.ApiModels.Users
{
    public class UsersList
    {
        public int Id { get; set; }
        public string username { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public List<string> roles { get; set; }
    }
}

namespace FiscalDrive.Models.ApiModels.AuthModels
{
    public class LoginRequest
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
