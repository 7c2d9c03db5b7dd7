/*
 * Carries one chunk of an update file, addressed by ClientId and ServidorId. It holds ChunkData
 * with its chunk position and maximum, the file position and maximum, the MD5 and the name. It
 * also names the product, update and version the chunk belongs to. Both eUpdateInfo and eDirection
 * use the eUpdateInfo type.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys;

public class UpdateData
{

    public string ClientId { get; set; }
    public string ChunkData { get; set; }
    public long ChunkPosition { get; set; }
    public long ChunkMax { get; set; }
    public long idAttach { get; set; }
    public string CommandLine { get; set; }
    public eUpdateInfo eUpdateInfo { get; set; }
    public eUpdateInfo eDirection { get; set; }
    public long FilePosition { get; set; }
    public long FileMax { get; set; }
    public string MD5File { get; set; }
    public string NameFile { get; set; }
    public string ServidorId { get; set; }
    public Guid ProdutoId { get; set; }
    public Guid UpdateId { get; set; }
    public string Version { get; set; }
}
