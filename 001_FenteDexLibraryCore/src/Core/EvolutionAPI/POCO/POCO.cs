namespace FenteDex.Library.Core.EvolutionAPI.POCO;

using Newtonsoft.Json;

using System;



/// <summary>
/// Send request. File, MediaType, Message and TipoAnexo are nullable and may be left out. The other
/// strings are declared non-nullable but have no initializer, so they stay null until the caller
/// sets them.
/// </summary>
public class SendRequest
{
    public string? File { get; set; }
    public string EmpresaId { get; set; }
    public string HoldingId { get; set; }
    public string? MediaType { get; set; }
    public string MimeType { get; set; }
    public string? Message { get; set; }
    public string Number { get; set; }
    /// <summary>
    /// This is a nullable enum, so null means no attachment type was given. That is distinct from
    /// the enum's zero value.
    /// </summary>
    public Enums.TiposAnexoEnum? TipoAnexo { get; set; }
    public string UsuarioId { get; set; }
}




/// <summary>
/// Resposta do endpoint de envio de texto da Evolution API.
/// </summary>
public class SendTextResponse
{
    /// <summary>Identificador da instância do WhatsApp.</summary>
    [JsonProperty("instanceId")]
    public string InstanceId { get; set; }

    /// <summary>Chave identificadora da mensagem.</summary>
    [JsonProperty("key")]
    public MessageKey Key { get; set; }

    /// <summary>Conteúdo da mensagem enviada.</summary>
    [JsonProperty("message")]
    public MessageContent Message { get; set; }

    /// <summary>Timestamp de quando a mensagem foi enviada (Unix).</summary>
    [JsonProperty("messageTimestamp")]
    public long MessageTimestamp { get; set; }

    /// <summary>Tipo da mensagem (ex: conversation).</summary>
    [JsonProperty("messageType")]
    public string MessageType { get; set; }

    /// <summary>Nome do remetente (PushName do WhatsApp).</summary>
    [JsonProperty("pushName")]
    public string PushName { get; set; }

    /// <summary>Origem da mensagem (ex: ios).</summary>
    [JsonProperty("source")]
    public string Source { get; set; }

    /// <summary>Status do envio (ex: PENDING).</summary>
    [JsonProperty("status")]
    public string Status { get; set; }
}

/// <summary>
/// Chave identificadora da mensagem no WhatsApp.
/// Contém informações para rastreamento e confirmação de entrega.
/// </summary>
public class MessageKey
{
    /// <summary>Indica se a mensagem foi enviada por mim.</summary>
    [JsonProperty("fromMe")]
    public bool FromMe { get; set; }

    /// <summary>ID único da mensagem.</summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>Número/JID do destinatário.</summary>
    [JsonProperty("remoteJid")]
    public string RemoteJid { get; set; }
}

/// <summary>
/// Conteúdo da mensagem enviada (texto).
/// </summary>
public class MessageContent
{
    /// <summary>Texto da mensagem.</summary>
    [JsonProperty("conversation")]
    public string Conversation { get; set; }
}


/// <summary>
/// Payload do webhook MESSAGES_UPDATE da Evolution API.
/// Enviado quando uma mensagem é entregue, lida, etc.
/// </summary>
public class WebhookPayload
{
    /// <summary>Tipo do evento (ex: MESSAGES_UPDATE).</summary>
    [JsonProperty("event")]
    public string Event { get; set; }

    /// <summary>Nome da instância do WhatsApp.</summary>
    [JsonProperty("instance")]
    public string Instance { get; set; }

    /// <summary>Dados do evento.</summary>
    [JsonProperty("data")]
    public WebhookStatusData Data { get; set; }

    /// <summary>Timestamp do evento.</summary>
    [JsonProperty("timestamp")]
    public DateTime Timestamp { get; set; }
}

/// <summary>
/// Dados do status da mensagem no WhatsApp.
/// </summary>
public class WebhookStatusData
{
    /// <summary>Estado da mensagem (ex: delivered, read, failed).</summary>
    [JsonProperty("state")]
    public string State { get; set; }
}
