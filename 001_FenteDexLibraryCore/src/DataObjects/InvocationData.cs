/*
 * Describes a call by type, method and string parameters; Newtonsoft.Json writes them under the
 * short keys t, m and p.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.DataObjects;


public class InvocationData
{
    [JsonProperty(PropertyName = "t")]
    public string? Type { get; set; }

    [JsonProperty(PropertyName = "m")]
    public string? Method { get; set; }

    [JsonProperty(PropertyName = "p")]
    public string[]? Parameters { get; set; }

}
