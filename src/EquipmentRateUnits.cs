namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Fixed list of equipment cost-rate labels; the private constructor forces creation through
    /// GetList.
    /// </summary>
    public class EquipmentRateUnits : UnitCategory
    {
        
        private EquipmentRateUnits()
        {

        }

        public static EquipmentRateUnits GetList()
        {
            EquipmentRateUnits curItem = new EquipmentRateUnits();

            curItem.list.Add(@"$/day");
            curItem.list.Add(@"$/hr");
            curItem.list.Add(@"$/km");
            curItem.list.Add(@"$/mi");
            curItem.list.Add(@"$/yr");

            return curItem;
        }
    }
}
