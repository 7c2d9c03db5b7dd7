/*
 * Reply to a payload, with an id, a quantity and a status text.
 */
namespace FenteDex.Library.DataObjects.DataTrack;
public class PayloadResponse
{
    public int Id { get; set; }
    public int Quantidade { get; set; }
    public string? Status { get; set; }
}
