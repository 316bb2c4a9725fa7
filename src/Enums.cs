namespace QuateRio.Mobile.Core
{
  public enum ColumnType
  {
    String = 0,
    Number = 1,
    Boolean = 2,
    Memo = 3
  }

  public enum DateTimeMode
  {
    DateTime = 0,
    Date = 1,
    Time = 2
  }

  /// <summary>
  /// The values are bit flags (1, 4, 16), so states can be combined.
  /// </summary>
  public enum DrawItemState
  {
    None = 0,
    Selected = 1,
    Disabled = 4,
    Focus = 16
  }

  /// <summary>
  /// These numbers differ from FindElementOperator for the same names, for example IsNull is 6 here
  /// and 10 there. Convert by name, not by casting.
  /// </summary>
  public enum FilterOperator
  {
    Equals = 0,
    GreaterThan = 1,
    LessThan = 2,
    GreaterEqual = 3,
    LessEqual = 4,
    NotEqual = 5,
    IsNull = 6,
    IsNotNull = 7,
    StartsWith = 8,
    Contains = 9
  }


  public enum FindFieldType
  {
    None = 0,
    Text = 1,
    Lookup = 2,
    Boolean = 3,
    Integer = 4,
    Double = 5,
    DateTime = 6,
    DateOnly = 7,
    TimeOnly = 8,
    Memo = 9
  }

  public enum HomeScreenType
  {
    EventsAndInspections = 0,
    SimpleList = 1
  }
}
