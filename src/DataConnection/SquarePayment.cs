/*
 * Declares an internal payment link creator class whose only member is an empty constructor.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System.Windows.Controls;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    internal class SquarePaymentLinkCreator
    {
        public SquarePaymentLinkCreator()
        {

        }
    }
}
