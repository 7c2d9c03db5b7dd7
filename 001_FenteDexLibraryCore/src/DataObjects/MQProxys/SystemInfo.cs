/*
 * A client system report as a data contract: client id, CRT, build, product id, IsConveniencia
 * flag and its modules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class SystemInfo
    {
    [DataMember]
    public string Clientid { get; set; }
    [DataMember]
    public int ClientCrt { get; set; }
    [DataMember]
    public int Build { get; set; }
    [DataMember]
    public bool IsConveniencia { get; set; }
    [DataMember]
    public string ProductId { get; set; }
    /// <summary>
    /// Starts as an empty list when the object is constructed, so callers can Add to it without a
    /// null check.
    /// </summary>
    [DataMember]
    public IList<ModuleInfo> Modules { get; set; } = new List<ModuleInfo>();
}
