/*
 * Declares an empty public class with no members or behaviour.
 */
namespace MonitorList
{
    public class MonitorListPlaceholder
    {

    }
}
