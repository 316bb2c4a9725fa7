/*
 * Two enums: AND/OR operands, and search methods by completion state or all.
 */
namespace QuateRio.Mobile.Core
{
    public enum Operand { AND, OR };

    public enum SearchMethod { Incomplete, Completed, CompletedSinceLastSync, All };


}
