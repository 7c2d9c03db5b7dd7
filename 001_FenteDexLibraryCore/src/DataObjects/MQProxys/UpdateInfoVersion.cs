/*
 * Links an update id and a product id to download and exe version strings, and to exe and JSON
 * paths.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys;

public class UpdateInfoVersion
{
    public string VersaoDownload { get; set; }
    public string VersaoExe { get; set; }
    public Guid IdUpdate { get; set; }
    public Guid IdProduto { get; set; }
    public string ModuloPermission { get; set; } //Módulos autorizados a utilizar a atualização
    public string CaminhoExe { get; set; }
    public string CaminhoJson { get; set; }
}
