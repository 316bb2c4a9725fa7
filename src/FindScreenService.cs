namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The filter rows are kept in filters\&lt;pagename&gt;.xml; the fields come from the recordset.
    /// </summary>
    public class FindScreenService : IFindScreenService
    {
        public FindElementInfoList GetFindElementInfoList(string pagename)
        {
            return FindElementInfoList.GetList(pagename);
        }

        public void SaveElementInfoList(FindElementInfoList infoList, string pagename)
        {
            infoList.WriteToFile(pagename);
        }

        public FindFieldInfoList GetFindFieldInfoList(Recordset recordset)
        {
            return FindFieldInfoList.GetList(recordset);
        }
    }
}
