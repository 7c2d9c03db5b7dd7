namespace FenteDex.MQ.Api.Models;

/// <summary>
/// link de download de um arquivo enviado no chat
/// </summary>
public class ReceiveDownloadLink
{
    /// <summary>
    /// Both fields may be null; nothing here requires either.
    /// </summary>
    public string? Data { get; set; }
    public string? FileId { get; set; }
}
