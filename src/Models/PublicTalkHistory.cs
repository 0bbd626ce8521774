/*
 * Declares a public model class that has no members.
 */
namespace JW_Scheduler.Models
{
    public class PublicTalkHistory
    {
    }
}
