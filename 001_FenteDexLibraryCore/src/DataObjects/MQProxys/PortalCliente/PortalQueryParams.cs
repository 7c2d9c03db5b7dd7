/*
 * Request parameters for the cliente portal. All three request types share id and the four access
 * fields, and the driver and vehicle variants each add one nested record. Property names are lower
 * case, and dates are held as strings.
 */
namespace FenteDex.Library.DataObjects.MQProxys.PortalCliente;

public class PortalQueryParams
{
    public string? id { get; set; }
    public string? accessCompany { get; set; }
    public string? accessIdentifier { get; set; }
    public string? accessKey { get; set; }
    public string? accessUser { get; set; }
}

public class PortalQueryParamsDriver
{
    public string? id { get; set; }
    public string? accessCompany { get; set; }
    public string? accessIdentifier { get; set; }
    public string? accessKey { get; set; }
    public string? accessUser { get; set; }
    public ParamsFleetDriver? driver { get; set; }
}

public class ParamsFleetDriver
{
    public string? id { get; set; }
    public string? cpf { get; set; }
    /// <summary>
    /// The driver record uses createAt and updatedAt, while the vehicle record uses createAt and
    /// updateAt; renaming any of them changes the names they carry when serialized by property
    /// name.
    /// </summary>
    public string? createAt { get; set; }
    public decimal limitValue { get; set; }
    public string? name { get; set; }
    public string? updatedAt { get; set; }
}

public class PortalQueryParamsVehicle
{
    public string? id { get; set; }
    public string? accessCompany { get; set; }
    public string? accessIdentifier { get; set; }
    public string? accessKey { get; set; }
    public string? accessUser { get; set; }
    public ParamsFleetVehicle? vehicle { get; set; }
}

public class ParamsFleetVehicle
{
    public string? id { get; set; }
    public string? brand { get; set; }
    public string? color { get; set; }
    public string? createAt { get; set; }
    public string? model { get; set; }
    public string? plate { get; set; }
    public string? updateAt { get; set; }
}
