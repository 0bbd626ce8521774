/*
 * Declares an empty internal class with no members, since it has no access modifier.
 */
using JW_Scheduler.Models;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CongregationFieldServiceReportJWorgViewModel
    {
    }
}
