/*
 * Pairs a value with its display text; ToString returns only Text, so anything printing the item
 * shows the text.
 */
namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// 列表项
    /// </summary>
    public class ListItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public ListItem(object value, string text)
        {
            Text = text;
            Value = value;
        }
        public override string ToString()
        {
            return Text;
        }
    }

}
