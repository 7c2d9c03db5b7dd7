/*
 * Announces an update by product and update Guids, plus the VersaoExe string.
 */
using System;
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class NewUpdateInfo
{
    [DataMember]
    public Guid ProductId { get; set; }
    [DataMember]
    public Guid UpdateId { get; set; }
    [DataMember]
    public string VersaoExe { get; set; }
}
