namespace FenteDex.MQ.Api.Interfaces;

/// <summary>
/// Interface para os serviços da hub de segurança
/// </summary>
public interface ISegurancaHub
{
    /// <summary>
    /// Returns a bare Task, so callers learn only completion or failure, never a result.
    /// </summary>
    Task AcessoAtivo(string acessoId);

    Task VerificarAcessoAtivo(string acessoId);
}
