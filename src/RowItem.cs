namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// A data row of the grouped list, shown under its SectionItem. Select runs when the row is
    /// tapped; subclasses such as MapRowItem open their record.
    /// </summary>
    public class RowItem : GroupItem
    {
        public RowItem(string text)
            : base(text, true)
        {
        }

        public virtual void Select()
        {
        }
    }
}
