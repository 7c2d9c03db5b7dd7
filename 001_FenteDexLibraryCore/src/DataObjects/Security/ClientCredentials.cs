/*
 * Two plain holders: one for client id, secret and scope, and one for a token with its type and
 * ExpireIn time.
 */
using System;

namespace FenteDex.Library.DataObjects.Security;

public class ClientCredentials
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string Scope { get; set; }
}

public class TokenResponse
{
    public string Token { get; set; }
    public string Type { get; set; }
    public DateTime ExpireIn { get; set; }
}
