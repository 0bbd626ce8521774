/*
 * Small shared helpers for the scheduler. They normalise web links, pull digits out of text,
 * format a percentage suffix, and generate eight-digit PINs from a cryptographic random source
 * using rejection sampling. Congregation PINs are drawn repeatedly and screened against digit
 * patterns, with an unscreened draw used after ten failed tries. The remaining methods answer
 * yes/no questions from a CongregationApp's settings or sort app data types into
 * congregation-level and person-level groups.
 */
using System;
using System.Linq;
using ThinkGeo.Core;
using System.Net.Http;
using JW_Scheduler.Models;
using System.Security.Cryptography;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Helpers
{
	public static partial class HelperMethods
	{
		/// <summary>
		/// Shared pseudo-random generator. The PIN methods below draw from RandomNumberGenerator
		/// instead.
		/// </summary>
		public static readonly Random Random = new Random();

		#region Application Specific
		internal static string CreateLink(string link)
		{
			if (link.Length > 4)
			{
				if (link.Substring(0, 4) != "http")
				{
					link = "http://" + link;
				}
			}
			else if (link.Length > 0)
			{
				link = "http://" + link;
			}

			return link;
		}

		/// <summary>
		/// Returns the digits of the part before the first '-' as an int, or the digits of the
		/// whole string when wholeString is true. For example, "12a-34" gives 12, or 1234 with
		/// wholeString. Blank input, text without digits, and more digits than fit in an int all
		/// give 0, because TryParse fails and leaves resultValue at 0.
		/// </summary>
		internal static int GetNumbersFromString(string value, bool wholeString = false)
		{
			int resultValue = 0;

			if (string.IsNullOrWhiteSpace(value) == false)
			{
				// Split always returns at least one element, so FirstOrDefault never yields null
				// here.
				string newValue = value.Split(new char[] { '-' }).FirstOrDefault();

				if (wholeString)
				{
					newValue = value;
				}

				int.TryParse(new string(newValue.Where(char.IsDigit).ToArray()), out resultValue);
			}

			return resultValue;
		}

		/// <summary>
		/// Formats value1 as a whole-number percentage of value2 with a leading space; for example,
		/// 2 and 3 give " (67%)". A zero or negative value2 gives "", so no division takes place.
		/// </summary>
		internal static string GetPercentageString(int value1, int value2)
		{
			if (value2 > 0)
			{
				return " (" + ((Convert.ToDouble(value1) / value2 * 100).ToString("0")) + "%)";
			}

			return "";
		}

		/// <summary>
		/// Tries up to ten random eight-digit values against IsCongregationPINValid and returns the
		/// first one that passes. If all ten fail, an eleventh draw is returned without screening,
		/// so a caller may receive a PIN that the filter would reject.
		/// </summary>
		internal static string GenerateCongregationPIN()
		{
			for (int i = 0; i < 10; i++)
			{
				string congregationPIN = NextCryptoInt(10000000, 99999999).ToString();

				if (IsCongregationPINValid(congregationPIN))
				{
					return congregationPIN;
				}
			}

			return NextCryptoInt(10000000, 99999999).ToString();
		}
		
		internal static int GenerateAppPersonPIN()
		{
			return NextCryptoInt(10000000, 99999999);
		}

		/// <summary>
		/// Returns a uniform int in [minValue, maxValue - 1]. maxValue must exceed minValue,
		/// because a zero range divides by zero. Raw values at or above limit are discarded so that
		/// the kept values form whole blocks of size range, which removes modulo bias. For
		/// 10000000..99999999 the range is 89999999 and limit is 47 × 89999999 = 4229999953, so
		/// about 1.5% of draws are retried and results never exceed 99999998.
		/// </summary>
		private static int NextCryptoInt(int minValue, int maxValue)
		{
			uint range = (uint)(maxValue - minValue);
			uint limit = uint.MaxValue - (uint.MaxValue % range);
			byte[] bytes = new byte[4];
			uint value;

			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				do
				{
					rng.GetBytes(bytes);
					value = BitConverter.ToUInt32(bytes, 0);
				}
				while (value >= limit);
			}

			return (int)(minValue + (value % range));
		}

		/// <summary>
		/// Rejects PINs that start with 0 or that contain listed runs such as "1234", "5678",
		/// "9876" or any tripled digit. Runs "197" through "202" are allowed only at the very end,
		/// so "41978235" fails while "41235197" passes. A null argument throws.
		/// </summary>
		internal static bool IsCongregationPINValid(string congregationPIN)
		{
			if (
				congregationPIN.StartsWith("0") == false &&
				congregationPIN.Contains("1914") == false &&
				congregationPIN.Contains("666") == false &&
				congregationPIN.Contains("607") == false &&
				(congregationPIN.Contains("197") == false || congregationPIN.EndsWith("197")) &&
				(congregationPIN.Contains("198") == false || congregationPIN.EndsWith("198")) &&
				(congregationPIN.Contains("199") == false || congregationPIN.EndsWith("199")) &&
				(congregationPIN.Contains("200") == false || congregationPIN.EndsWith("200")) &&
				(congregationPIN.Contains("201") == false || congregationPIN.EndsWith("201")) &&
				(congregationPIN.Contains("202") == false || congregationPIN.EndsWith("202")) &&
				congregationPIN.Contains("9876") == false &&
				congregationPIN.Contains("1234") == false &&
				congregationPIN.Contains("5678") == false &&
				congregationPIN.Contains("000") == false &&
				congregationPIN.Contains("111") == false &&
				congregationPIN.Contains("222") == false &&
				congregationPIN.Contains("333") == false &&
				congregationPIN.Contains("444") == false &&
				congregationPIN.Contains("555") == false &&
				congregationPIN.Contains("666") == false &&
				congregationPIN.Contains("777") == false &&
				congregationPIN.Contains("888") == false &&
				congregationPIN.Contains("999") == false
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false whenever the master AppShowPublisherInformation flag is off. Otherwise it
		/// returns true when either the elders or the ministerial servants setting is not Hidden;
		/// the sibling methods below follow the same pattern.
		/// </summary>
		internal static bool AppShowPublisherInformationContactInformation(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersContactInformation != (int)AppPublisherInformationViewOptions.Hidden || 
				congregationApp.AppShowPublisherInformationMinisterialServantsContactInformation != (int)AppPublisherInformationViewOptions.Hidden;
		}

		/// <summary>
		/// Same gating as the other checks, but away periods are stored as plain booleans instead
		/// of view options.
		/// </summary>
		internal static bool AppShowPublisherInformationAwayPeriods(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersAwayPeriods == true ||
				congregationApp.AppShowPublisherInformationMinisterialServantsAwayPeriods == true;
		}

		internal static bool AppShowPublisherInformationEmergencyContactInformation(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersEmergencyContactInformation != (int)AppPublisherInformationViewOptions.Hidden ||
				congregationApp.AppShowPublisherInformationMinisterialServantsEmergencyContactInformation != (int)AppPublisherInformationViewOptions.Hidden;
		}

		internal static bool AppShowPublisherInformationSpiritualInformation(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersSpiritualInformation != (int)AppPublisherInformationViewOptions.Hidden ||
				congregationApp.AppShowPublisherInformationMinisterialServantsSpiritualInformation != (int)AppPublisherInformationViewOptions.Hidden;
		}

		internal static bool AppShowPublisherInformationViewReports(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersViewReports != (int)AppPublisherInformationViewOptions.Hidden ||
				congregationApp.AppShowPublisherInformationMinisterialServantsViewReports != (int)AppPublisherInformationViewOptions.Hidden;
		}

		internal static bool AppShowPublisherInformationSubmitReports(CongregationApp congregationApp)
		{
			if (congregationApp.AppShowPublisherInformation == false)
			{
				return false;
			}

			return congregationApp.AppShowPublisherInformationEldersSubmitReports != (int)AppPublisherInformationViewOptions.Hidden ||
				congregationApp.AppShowPublisherInformationMinisterialServantsSubmitReports != (int)AppPublisherInformationViewOptions.Hidden;
		}

		/// <summary>
		/// Returns true only for the listed send types treated as congregation-wide data. Every
		/// other value, including the person types, gives false.
		/// </summary>
		internal static bool IsCongregationObjectAppDataType(AppDataToSendTypes appDataType)
		{
			if (appDataType == AppDataToSendTypes.Congregation
				|| appDataType == AppDataToSendTypes.CongregationEvent
				|| appDataType == AppDataToSendTypes.InformationBoard
				|| appDataType == AppDataToSendTypes.MidweekMeetingScheduleAssignments
				|| appDataType == AppDataToSendTypes.MidweekMeetingScheduleDuties
				|| appDataType == AppDataToSendTypes.WeekendMeetingScheduleAssignments
				|| appDataType == AppDataToSendTypes.WeekendMeetingScheduleDuties
				|| appDataType == AppDataToSendTypes.FieldServiceSchedule
				|| appDataType == AppDataToSendTypes.PublicWitnessingSchedule
				|| appDataType == AppDataToSendTypes.CongregationDuty
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Counterpart for send types tied to a single person. Values outside this list give false.
		/// </summary>
		internal static bool IsPersonObjectAppDataType(AppDataToSendTypes appDataType)
		{
			if (appDataType == AppDataToSendTypes.Person ||
				appDataType == AppDataToSendTypes.CLMAssignment ||
				appDataType == AppDataToSendTypes.Assignment ||
				appDataType == AppDataToSendTypes.Duty
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true for received types that apply to the congregation as a whole and false for
		/// all others.
		/// </summary>
		internal static bool IsCongregationReceivedAppDataType(AppDataToReceiveTypes appDataType)
        {
			if (appDataType == AppDataToReceiveTypes.Congregation ||
				appDataType == AppDataToReceiveTypes.MidweekMeetingAttendance ||
				appDataType == AppDataToReceiveTypes.WeekendMeetingAttendance ||
				appDataType == AppDataToReceiveTypes.CompletedTerritory ||
				appDataType == AppDataToReceiveTypes.NewAddress ||
				appDataType == AppDataToReceiveTypes.TerritoryAddressNote
				)
			{
				return true;
			}
			
			return false;
        }

		/// <summary>
		/// Returns true for received types submitted for or by one person and false for all others.
		/// </summary>
		internal static bool IsPersonReceivedAppDataType(AppDataToReceiveTypes appDataType)
        {
			if (appDataType == AppDataToReceiveTypes.AwayPeriods ||
				appDataType == AppDataToReceiveTypes.EmergencyContacts ||
				appDataType == AppDataToReceiveTypes.PersonInformation ||
				appDataType == AppDataToReceiveTypes.PublisherReport ||
				appDataType == AppDataToReceiveTypes.TerritoryRequest ||
				appDataType == AppDataToReceiveTypes.LiteratureRequest ||
				appDataType == AppDataToReceiveTypes.HospitalityRequest
				)
			{
				return true;
			}

			return false;
        }
		#endregion
	}
}
