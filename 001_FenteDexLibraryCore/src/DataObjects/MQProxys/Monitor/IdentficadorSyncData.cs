/*
 * Batch of cartao rows for one cliente and monitor. Each cartao row also carries its own
 * MonitorId, so the two can be set independently. Cartao rows hold the funcionario, nivel,
 * permissao, memory position and count of open abastecimentos.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor;
public class IdentficadorSyncData
{
    public IEnumerable<IdentficadorSyncCartaoData>? Cartoes { get; set; }
    public string? ClienteId { get; set; }
    public Guid MonitorId { get; set; }
}

public class IdentficadorSyncCartaoData
{
    public string? CartaoId { get; set; }
    public bool Desativado { get; set; }
    public Guid FuncionarioId { get; set; }
    public string? FuncionarioNome { get; set; }
    public Guid MonitorId { get; set; }
    public string? Nivel { get; set; }
    public string? Permissao { get; set; }
    public string? PosicaoMemoria { get; set; }
    public int QtdeAbastecimentoAberto { get; set; }
}
