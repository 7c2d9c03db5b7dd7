/*
 * Two local file location choices, Exe and Temp; Exe is default.
 */
namespace FenteDex.Library.DataObjects.MQProxys
{
    public enum enum_LocalFile
    {
        Exe,
        Temp
    }
}
