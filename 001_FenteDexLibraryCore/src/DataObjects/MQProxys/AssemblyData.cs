/*
 * Describes one assembly by id, name, title, version and file path.
 */
namespace FenteDex.Library.DataObjects.MQProxys;

public class AssemblyData
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Version { get; set; }
    public string Path { get; set; }
}
