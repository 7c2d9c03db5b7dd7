/*
 * Describes an update as a data contract: id, version, build, release date and product.
 * UpdateAttachments starts empty on construction, so files can be added directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FenteDex.Library.DataObjects.MQProxys;

[DataContract]
public class UpdateInfo
{
    [DataMember]
    public Guid Id { get; set; }

    [DataMember]
    public string Version { get; set; }

    [DataMember]
    public int Build { get; set; }

    [DataMember]
    public DateTime ReleaseDate { get; set; }

    [DataMember]
    public Guid ProductId { get; set; }

    [DataMember]
    public IList<UpdateAttachment> UpdateAttachments { get; set; } = new List<UpdateAttachment>();
}
