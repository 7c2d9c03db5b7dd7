/*
 * Contract for obtaining an access token string for a given scope.
 */
namespace FenteDex.Library.Interfaces
{
    public interface IApiTokenService
    {
        string GetAcessToken(string scope);
    }
}
