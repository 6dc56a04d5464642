/*
 * Holds one FAQ row: a heading text and its description, shown by RecyclerAdapter.
 */
namespace BriviTor.ClassActivity.Model
{
    public class ModelFAQ
    {
        public string Texto { get; set; }
        public string Descricao { get; set; }
    }
}
