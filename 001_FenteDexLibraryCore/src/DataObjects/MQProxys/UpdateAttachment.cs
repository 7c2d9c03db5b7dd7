/*
 * One file of an update as a data contract, with its name, MD5, Ziped and IsExecutable flags and
 * Parameters string. It also carries the total Size and SizeChunck, and holds the content in a
 * MemoryStream.
 */
using System.IO;
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class UpdateAttachment
{
    [DataMember]
    public int Id { get; set; }
    [DataMember]
    public string FileName { get; set; }
    [DataMember]
    public string Md5 { get; set; }
    [DataMember]
    public bool Ziped { get; set; }
    [DataMember]
    public MemoryStream File { get; set; }
    [DataMember]
    public bool IsExecutable { get; set; }
    [DataMember]
    public string Parameters { get; set; }
    [DataMember]
    public long Size { get; set; }
    [DataMember]
    public long SizeChunck { get; set; }
}
