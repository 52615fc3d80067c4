/*
 * Builds the signed-in user's claims identity from the payload of a sign-in token.
 */
using System.Security.Claims;
using System.Text;
using Newtonsoft.Json.Linq;

namespace FiscalDrive.Helpers.JwtHelper
{
    public static class JwtParser
    {
        // Reads the claims of the sign-in token's payload; the API checks the token, not this.
        public static ClaimsIdentity ParseIdentity(string token)
        {
            // The payload is the token's second dot-separated part, in base64url; swapping - and _
            // back gives standard base64.
            string payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Pads the length to a multiple of four: a length of 10 gets two equals signs, and 12
            // gets none.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            var identity = new ClaimsIdentity("jwt");
            identity.AddClaim(new Claim(ClaimTypes.Name, claims["sub"]?.ToString() ?? ""));
            foreach (var role in claims["roles"] ?? new JArray())
            {
                identity.AddClaim(new Claim(ClaimTypes.Role, role.ToString()));
            }
            return identity;
        }
    }
}
