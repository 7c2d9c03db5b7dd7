namespace FenteDex.MQ.Api.Models.Portal.PortalClientes;

public class FleetDriver
{
    public Guid Id { get; set; }
    public string? Cpf { get; set; }
    /// <summary>
    /// Dates stay as text; nothing in these types parses or checks them.
    /// </summary>
    public string? CreateAt { get; set; }
    public decimal LimitValue { get; set; }
    public string? Name { get; set; }
    public string? UpdatedAt { get; set; }
}

public class FleetVehicle
{
    public Guid Id { get; set; }
    public string? Brand { get; set; }
    public string? Color { get; set; }
    public string? CreateAt { get; set; }
    public string? Model { get; set; }
    public string? Plate { get; set; }
    /// <summary>
    /// Spelled UpdateAt, unlike FleetDriver.UpdatedAt; renaming either changes its serialized name.
    /// </summary>
    public string? UpdateAt { get; set; }
}

/// <summary>
/// limite do cliente ou do veículo
/// </summary>
public class FleetLimit
{
    /// <summary>
    /// Unlike the driver and vehicle Ids, this Id is text, not a Guid.
    /// </summary>
    public string? Id { get; set; }
    public decimal LimitValue { get; set; }
}

/// <summary>
/// movimentação do cliente
/// </summary>
public class Moviment
{
    public string? Id { get; set; }
    public DateTime Date { get; set; }
    public decimal Value { get; set; }
}

/// <summary>
/// saldo das movimentações em uma data
/// </summary>
public class MovimentBalance
{
    public DateTime Date { get; set; }
    public decimal Balance { get; set; }
}

/// <summary>
/// anos e meses das movimentações, com as movimentações
/// </summary>
public class MovimentResponse
{
    /// <summary>
    /// The three lists start empty, so a response built without filling them serializes empty
    /// arrays, not null.
    /// </summary>
    public IEnumerable<DisplayView> Years { get; set; } = new List<DisplayView>();
    public IEnumerable<DisplayView> Months { get; set; } = new List<DisplayView>();
    public IEnumerable<Moviment> Moviments { get; set; } = new List<Moviment>();
}

/// <summary>
/// item para exibição (ex.: um mês ou um ano)
/// </summary>
public class DisplayView
{
    public string? Value { get; set; }
    public string? Display { get; set; }
}
