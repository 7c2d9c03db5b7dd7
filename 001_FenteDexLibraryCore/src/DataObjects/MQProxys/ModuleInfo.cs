/*
 * Describes one module as a data contract: name, version, machine name, product guid and Products
 * string, IsDisabled flag, the Empresas ids it serves, and a settings file carried as Base64 text.
 */
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class ModuleInfo
{
    [DataMember]
    public string[] Empresas { get; set; }
    [DataMember]
    public string FileSettingBase64 { get; set; }
    [DataMember]
    public string GuidProduct { get; set; }
    [DataMember]
    public bool IsDisabled { get; set; }
    [DataMember]
    public string MachineName { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string Products { get; set; }
    [DataMember]
    public string Version { get; set; }
}
