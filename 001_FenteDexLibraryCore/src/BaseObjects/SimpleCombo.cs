/*
 * Generic holder pairing an Id of type T with code, description and name strings.
 */
namespace FenteDex.Library.BaseObjects
{
    public class SimpleCombo<T>
    {
        public T Id { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Nome { get; set; }

        public SimpleCombo()
        {

        }

    }
}
