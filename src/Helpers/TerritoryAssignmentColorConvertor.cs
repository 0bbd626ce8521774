/*
 * Picks a background brush for a territory row from its self-assign flag and its latest
 * assignment. Self-assign territories get their own color; an open latest assignment gets one of
 * two colors by campaign while within the overdue period, or a third once past it; everything
 * else, including wrong input types, is white.
 */
using JW_Scheduler.Models;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace JW_Scheduler.Helpers
{
    public class TerritoryAssignmentColorConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int && values[1] is JWSchedulerDataObject)
            {
                int territoryID = (int)values[0];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];

                // Check for self-assign
                Territory territory = dataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                // Self-assign is checked before assignments, so it overrides even an overdue one.
                if (territory != null && territory.AllowSelfAssign)
                {
                    return (Brush)new BrushConverter().ConvertFrom("#ffe5b8");
                }

                // Latest means greatest DateAssigned; in a descending sort a null DateAssigned
                // comes last.
                TerritoryAssignment lastAssignment = dataObject.TerritoryAssignmentsList.Where(x => x.TerritoryID == territoryID).OrderByDescending(x => x.DateAssigned).FirstOrDefault();

                if (lastAssignment != null && lastAssignment.DateAssigned != null && lastAssignment.DateCompleted == null)
                {
                    // TerritoriesOverduePeriod is counted in months against the local clock:
                    // assigned on the 10th with a period of 4, the territory stays within the
                    // period until the 10th four months later.
                    if (((DateTime)lastAssignment.DateAssigned).AddMonths(dataObject.CongregationTerritory.TerritoriesOverduePeriod) > DateTime.Now)
                    {
                        // A positive CampaignID marks a campaign assignment and selects the other
                        // in-period color.
                        if (lastAssignment.CampaignID > 0)
                        {
                           return (Brush)new BrushConverter().ConvertFrom("#DBBFF2");
                        } else
                        {
                            return (Brush)new BrushConverter().ConvertFrom("#DCEFF9");
                        }
                        
                    }
                    else
                    {                        
                        return (Brush)new BrushConverter().ConvertFrom("#66e62300");
                    }
                }
                else
                {
                    // A completed latest assignment, or no assignment at all, shows white.
                    return Brushes.White;
                }
            }
            else
            {
                return Brushes.White;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
