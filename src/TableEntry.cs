/*
 * Pairs a column name with its data type string, as read from the database schema.
 */
namespace QuateRio.Mobile.Core
{
  public class TableEntry
  {
    public string name;
    public string type;

    public TableEntry(string name, string type)
    {
      this.name = name;
      this.type = type;
    }
  }
}
