/*
 * Holds a client's Guid, name, version and a ServerCloud flag.
 */
using System;

namespace FenteDex.Library.Core.DataObjects.Config;

public class ClienteConfig
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public string? Version { get; set; }
    public bool ServerCloud { get; set; }
}
