/*
 * Names an application by id, name and version, with the list of its assemblies.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys;

public class ApplicationData
{

    public string Id { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public IList<AssemblyData> Assemblies { get; set; }
}
