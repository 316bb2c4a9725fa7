/*
 * Holds a public list of recordsets, seeded with the one passed to the constructor.
 */
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
  public class SortableRecordset
  {
    public List<Recordset> Recordsets = new List<Recordset>();

    public SortableRecordset(Recordset initialRecordset)
    {
      Recordsets.Add(initialRecordset);
    }
  }

}
