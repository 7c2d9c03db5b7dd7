/*
 * One piece of an attachment, tied to it by AttachId, carrying raw bytes and two position fields;
 * serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class AttachChunck
{
    [DataMember]
    public int AttachId { get; set; }
    [DataMember]
    public int Id { get; set; }
    [DataMember]
    public long Position { get; set; }
    [DataMember]
    public byte[] Data { get; set; }
    [DataMember]
    public long PosicaoChunck { get; set; }
}
