using Csla;

namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// This class is used to store the search parameters for VersaSearch.
  /// </summary>
  public class VersaSearchInfo : ReadOnlyBase<VersaSearchInfo>
  {
    /// <summary>
    /// Only the oid is the CSLA identity, so two searches with the same oid and different ids count
    /// as equal.
    /// </summary>
    int oid;
    string id;

    private VersaSearchInfo()
    {
    }

    internal VersaSearchInfo(int oid, string id)
    {
      this.oid = oid;
      this.id = id;
    }

    /// <summary>
    /// The OID value to filter upon.
    /// </summary>
    public int Oid
    {
      get { return oid; }
    }

    /// <summary>
    /// The ID value to filter upon.
    /// </summary>
    public string Id
    {
      get { return id; }
    }

    protected override object GetIdValue()
    {
      return oid;
    }
  }
}
