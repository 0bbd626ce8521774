/*
 * Converts map shapes between the meter-based and degree-based projections and between the stored
 * polygon text and plain coordinate lists, so that a territory's boundary can be imported, saved
 * and shown again. The same partial class also holds small helpers for report printing and email
 * checks. It protects strings with the current Windows user's data protection key and computes MD5
 * and SHA hex digests. It also applies a reversible XOR mask to strings. The reprojection methods
 * are called by the boundary methods and return null on failure, which the boundary methods absorb
 * in their own try blocks.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels;
using JW_Scheduler.Views;
using JW_Scheduler.Views.OtherViews;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Linq;
using System.Text.RegularExpressions;
using ThinkGeo.Core;
using Google.Cloud.Firestore;
using System.Diagnostics;
using Spire.Doc;
using Google.Cloud.Firestore.V1;
using Flurl.Util;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Projects a feature from EPSG 3857 (Web Mercator, meters) to EPSG 4326 (WGS84
        /// longitude/latitude degrees), returning null if any step throws.
        /// </summary>
        internal static ThinkGeo.Core.Feature ReprojectFeatureMetersToDecimalDegrees(Feature metersFeature)
        {
            // The first code is the source projection and the second is the target, so the sibling
            // methods swap the pair to go the other way.
            ProjectionConverter projectionConverter = new ProjectionConverter(3857, 4326);
            try
            {
                // The converter must be opened before converting and is closed only on the success
                // path.
                projectionConverter.Open();
                Feature reprojectedFeature = projectionConverter.ConvertToExternalProjection(metersFeature);
                projectionConverter.Close();
                return reprojectedFeature;
            }
            catch (Exception ex)
            {
                // Callers must expect null here, since any conversion exception is swallowed
                // rather than rethrown.
                return null;
            }
        }

        internal static ThinkGeo.Core.Feature ReprojectFeatureDecimalDegreesToMeters(Feature decimalDegreeFeature)
        {
            ProjectionConverter projectionConverter = new ProjectionConverter(4326, 3857);
            try
            {
                projectionConverter.Open();
                Feature reprojectedFeature = projectionConverter.ConvertToExternalProjection(decimalDegreeFeature);
                projectionConverter.Close();
                return reprojectedFeature;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same projection as the feature variant, but for a bare point, returned as a PointShape
        /// rather than a general BaseShape.
        /// </summary>
        internal static ThinkGeo.Core.PointShape ReprojectPointShapeDecimalDegreesToMeters(PointShape decimalDegreePointShape)
        {
            ProjectionConverter projectionConverter = new ProjectionConverter(4326, 3857);
            try
            {
                projectionConverter.Open();
                BaseShape reprojectedFeature = projectionConverter.ConvertToExternalProjection(decimalDegreePointShape);
                projectionConverter.Close();
                // For a point, the center point of the converted shape is the converted point
                // itself, which gives back the PointShape type.
                return reprojectedFeature.GetCenterPoint();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Inverse of the method above, returning null when conversion fails.
        /// </summary>
        internal static ThinkGeo.Core.PointShape ReprojectPointShapeMetersToDecimalDegrees(PointShape metersPointShape)
        {
            ProjectionConverter projectionConverter = new ProjectionConverter(3857, 4326);
            try
            {
                projectionConverter.Open();
                BaseShape reprojectedFeature = projectionConverter.ConvertToExternalProjection(metersPointShape);
                projectionConverter.Close();
                return reprojectedFeature.GetCenterPoint();
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns a stored meter-based polygon (the text the Feature constructor parses) into a
        /// degree coordinate list for display or export, returning an empty string for blank input
        /// or any failure.
        /// </summary>
        internal static string ConvertMapPolygonToCoordinates(string mapPolygon)
        {
            string validCoordinates = "";
            if (!string.IsNullOrWhiteSpace(mapPolygon))
            {
                try
                {
                    // Each split runs once. The first split keeps the GeoJSON after the first "[["
                    // and the second keeps the text before the next "]],". A null from the
                    // reprojection makes GetGeoJson throw, and the catch below then leaves the
                    // result empty.
                    validCoordinates = ReprojectFeatureMetersToDecimalDegrees(new Feature(mapPolygon)).GetGeoJson().SplitOnFirstOccurence("[[").LastOrDefault().SplitOnFirstOccurence("]],").FirstOrDefault();
                }
                catch (Exception ex)
                {

                }
            }

            return validCoordinates;
        }

        /// <summary>
        /// Builds a territory boundary from a degree coordinate list such as
        /// "[-80.1,25.7],[-80.0,25.7],[-80.0,25.8],[-80.1,25.7]" and fills the territory's GeoJson,
        /// MapPolygon and center fields. The return value is a log line, which is empty when
        /// coordinates are blank.
        /// </summary>
        internal static string AddBoundaryfromCoordinates(Territory territory, string coordinates)
        {
            string log = "";
            if (!string.IsNullOrWhiteSpace(coordinates))
            {
                // Wraps the bare list as a single-ring GeoJSON polygon feature, so the caller
                // supplies only the inner "[x,y],..." pairs in longitude, latitude order.
                string firstPart = "{\"type\":\"Feature\",\"geometry\":{\"type\":\"Polygon\",\"coordinates\":[[";
                string lastPart = "]]}}";
                try
                {
                    Feature newFeature = Feature.CreateFeatureFromGeoJson(firstPart + coordinates + lastPart);

                    if (newFeature != null)
                    {
                        territory.GeoJson = GetFormattedGeoJson(newFeature.GetGeoJson());
                        newFeature.Id = territory.ID.ToString();

                        // The meter version is stored as well-known text in MapPolygon, while
                        // GeoJson keeps the degree version. If reprojection returns null, the next
                        // line throws and the catch reports the error.
                        var featureInMeter = ReprojectFeatureDecimalDegreesToMeters(newFeature);
                        territory.MapPolygon = featureInMeter.GetWellKnownText();

                        // The center is taken from the degree shape, so Y is latitude and X is
                        // longitude.
                        territory.CenterLatitude = newFeature.GetShape().GetCenterPoint().Y;
                        territory.CenterLongitude = newFeature.GetShape().GetCenterPoint().X;

                        log = $"Boundary Coordinates are valid. Adding Boundary to territory{Environment.NewLine}";
                    }
                    else
                    {
                        log = $"Error: Could not convert Boundary Coordinates to valid Shape. Please see Help > Import > Import Territories from CSV{Environment.NewLine}{coordinates}{Environment.NewLine}{Environment.NewLine}";
                    }
                }
                catch (Exception ex)
                {
                    log = $"Error: Could not convert Boundary Coordinates to valid Shape. Please see Help > Import > Import Territories from CSV{Environment.NewLine}{coordinates}{Environment.NewLine}{Environment.NewLine}";
                }
            }

            return log;
        }


        /// <summary>
        /// Angles above 90 are turned by half a turn, for example 120 becomes 300, while 90,
        /// smaller and negative angles are returned unchanged.
        /// </summary>
        internal static int GetLabelRotationalAngle(int angle)
        {
            if (angle > 90)
            {
                angle = angle + 180;
            }

            return angle;
        }

        /// <summary>
        /// The three fixed statuses use the congregation's language texts, and the three custom
        /// statuses use the app's configurable button texts.
        /// </summary>
        internal static string GetAddressStatusText(JWSchedulerDataObject JWSchedulerDataObject, TerritoryAddressStatusTypes territoryAddressStatusType)
        {
            if (territoryAddressStatusType == TerritoryAddressStatusTypes.Home)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.AtHome;
            }
            else if (territoryAddressStatusType == TerritoryAddressStatusTypes.NotHome)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.NotHome;
            }
            else if (territoryAddressStatusType == TerritoryAddressStatusTypes.DoNotCall)
            {
                return JWSchedulerDataObject.CongregationLanguageUI.DoNotCall;
            }
            else if (territoryAddressStatusType == TerritoryAddressStatusTypes.Custom1)
            {
                return JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom1ButtonText;
            }
            else if (territoryAddressStatusType == TerritoryAddressStatusTypes.Custom2)
            {
                return JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom2ButtonText;
            }
            else if (territoryAddressStatusType == TerritoryAddressStatusTypes.Custom3)
            {
                return JWSchedulerDataObject.CongregationApp.AppTerritoryMapCustom3ButtonText;
            }

            // Any other status value yields an empty string.
            return "";
        }
        /// <summary>
        /// Encrypts the UTF-16 bytes of str with Windows data protection scoped to the current user
        /// and returns Base64. Only the same Windows user, passing the same entropyString, can
        /// reverse it with Unprotect.
        /// </summary>
        internal static string Protect(string str, string entropyString)
        {
            byte[] entropy = Encoding.Unicode.GetBytes(entropyString);
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(str), entropy, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Reverses Protect. A bad Base64 string, another user's data or different entropy all land
        /// in the catch.
        /// </summary>
        internal static string Unprotect(string str, string entropyString)
        {
            try
            {
                byte[] entropy = Encoding.Unicode.GetBytes(entropyString);
                byte[] bytes = Convert.FromBase64String(str);
                return Encoding.Unicode.GetString(ProtectedData.Unprotect(bytes, entropy, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                LogWriter.WriteErrorLog("Unprotect() " + ex.ToString());
                // Failure is logged and signalled by this fixed text instead of an exception, so
                // callers compare against it.
                return "UNABLE_TO_DECRYPT";
            }

        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes as 32 lowercase hex characters.
        /// </summary>
        internal static string GetMD5Hash(string text)
        {
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                var bytes = Encoding.UTF8.GetBytes(text);

                // BitConverter gives "AB-CD-..." form, so the dashes are removed before
                // lowercasing.
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
            }
        }

        /// <summary>
        /// The function that handles XOR encryption
        /// </summary>
        /// <param name="text">Text that needs to be encrypted or decrypted</param>
        /// <param name="key">Key used for encryption or decryption</param>
        /// <returns>Encrypted text if text was not encrypted, decrypted text of already encrypted text</returns>
        public static string HideString(string text, string key)
        {
            if (string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(key))
            {
                return "";
            }

            var result = new StringBuilder();
            for (int c = 0; c < text.Length; c++)
            {
                // Each character is XORed with the key character at the same position modulo the
                // key length. With a 3-character key, text index 4 uses key[1]. Applying the
                // method twice with the same key restores the text, and results may contain
                // control characters.
                result.Append((char)((uint)text[c] ^ (uint)key[c % key.Length]));
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns 64 uppercase hex characters for the UTF-8 bytes, or an empty string for null or
        /// empty input. Unlike GetMD5Hash, the output is not lowercased, so comparisons must match
        /// case.
        /// </summary>
        internal static string GetStringSha256Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            using (var sha = new SHA256CryptoServiceProvider())
            {
                var bytes = Encoding.UTF8.GetBytes(text);

                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Same scheme as the SHA-256 method, giving 96 uppercase hex characters.
        /// </summary>
        internal static string GetStringSha384Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            using (var sha = new SHA384CryptoServiceProvider())
            {
                var bytes = Encoding.UTF8.GetBytes(text);

                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Same scheme, giving 128 uppercase hex characters.
        /// </summary>
        internal static string GetStringSha512Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            using (var sha = new SHA512CryptoServiceProvider())
            {
                var bytes = Encoding.UTF8.GetBytes(text);

                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Requires at least 12 characters, an uppercase and a lowercase letter, and a symbol or
        /// digit. char.IsSymbol covers characters such as "$" and "+" but not punctuation like "!"
        /// or "@", so "Abcdefghijk!" fails while "Abcdefghijk1" passes.
        /// </summary>
        internal static bool PasswordValid(string password)
        {
            return !string.IsNullOrWhiteSpace(password)
                && password.Length >= 12
                && password.Any(char.IsUpper)
                && password.Any(char.IsLower)
                && (password.Any(char.IsSymbol) || password.Any(char.IsNumber));
        }




        /// <summary>
        /// Method that returns the extension with format based on what the corresponding format is.
        /// </summary>
        public static string GetAttachmentExtension(ReportFileFormats fileFormat)
        {
            if (fileFormat == ReportFileFormats.Word)
            {
                return ".docx";
            }
            else if (fileFormat == ReportFileFormats.PDF)
            {
                return ".pdf";
            }
            else if (fileFormat == ReportFileFormats.XPS)
            {
                return ".xps";
            }

            // Every other format value, not only an image one, falls through to ".png".
            return ".png";
        }

        /// <summary>
        /// A helper method that strips all tags applied from the specified text
        /// </summary>
        internal static string StripTags(string text)
        {
            // The lazy ".*?" removes each "<...>" run separately, so "<b>Hi</b>" becomes "Hi". A
            // lone "<" with no closing ">" is kept, and null text throws.
            return Regex.Replace(text, "<.*?>", "");
        }



        /// <summary>
        /// Method that handles any printing exceptions.
        /// Mainly the most common ones - Out of memory, file is open or folder doesnt exist or no access
        /// </summary>
        internal static void HandlePrintingException(Exception ex, ProgramUI programUI)
        {
            // Chooses an error dialog by exception kind. FileNotFoundException and
            // DirectoryNotFoundException derive from IOException, so they take this first branch.
            if (ex is IOException)
            {
                // Invoke runs the modal dialog on the UI thread, so this method can be called from
                // a worker thread and blocks it until the dialog closes.
                Application.Current.Dispatcher.Invoke((() =>
                {
                    new CustomErrorMediumView("IOException - " + programUI.FileAlreadyExistsPleaseClose, ex.ToString()) { Owner = Application.Current.MainWindow }.ShowDialog();
                }));
            }
            else if (ex is UnauthorizedAccessException)
            {
                Application.Current.Dispatcher.Invoke((() =>
                {
                    new CustomErrorMediumView("UnauthorizedAccessException - " + programUI.FolderNotValidOrNoAccess, ex.ToString()) { Owner = Application.Current.MainWindow }.ShowDialog();
                }));
            }
            else if (ex.ToString().Contains("Not enough memory"))
            {
                Application.Current.Dispatcher.Invoke((() =>
                {
                    new CustomErrorMediumView("Not enough memory Exception", programUI.NotEnoughMemoryError) { Owner = Application.Current.MainWindow }.ShowDialog();
                }));
            }
            else
            {
                // The last frame of the exception's trace is the outermost method the exception
                // passed through. Its line number is 0 when no debug symbols are available.
                StackTrace st = new StackTrace(ex, true);
                var frame = st.GetFrame(st.FrameCount - 1);
                var line = frame.GetFileLineNumber();

                Application.Current.Dispatcher.Invoke((() =>
                {
                    new CustomErrorCrashView("SaveSchedule() - Line: " + line.ToString() + Environment.NewLine + ex.ToString()) { Owner = Application.Current.MainWindow }.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Method to make sure file names are valid
        /// </summary>
        /// <param name="fileNameString">File name without path</param>
        /// <returns>Valid file name</returns>
        public static string CleanFileName(string fileNameString)
        {
            // Removes every character the platform forbids in file names, for example "a/b:c.txt"
            // becomes "abc.txt" on Windows. Because separators are removed too, only a bare name
            // should be passed.
            return Path.GetInvalidFileNameChars().Aggregate(fileNameString, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

        /// <summary>
        /// Needs a non-blank value that passes the data-annotation email check and does not contain
        /// "jwpub". The Contains check is case-sensitive.
        /// </summary>
        internal static bool EmailAddressValid(string emailAddress)
        {
            return !string.IsNullOrWhiteSpace(emailAddress)
                && new EmailAddressAttribute().IsValid(emailAddress)
                && !emailAddress.Contains("jwpub");
        }

        internal static bool EmailAddressLooksWrong(string emailAddress)
        {
            if (
                emailAddress.Contains(".com")
                || emailAddress.Contains(".co")
                || emailAddress.Contains(".ca")
                || emailAddress.Contains(".fr")
                || emailAddress.Contains(".de")
                || emailAddress.Contains(".it")
                || emailAddress.Contains(".pl")
              )
            {
                if (
                    emailAddress.Contains("gmal.com")
                    || emailAddress.Contains("gmil.com")
                    || emailAddress.Contains("gmial.com")
                    || emailAddress.Contains("mgail.com")
                    || emailAddress.Contains("gmali.com")
                    || emailAddress.Contains("gamil.com")
                    || emailAddress.Contains("gmail.com.")
                    || emailAddress.Contains("gamail.com.")
                    || emailAddress.Contains("gimail.com.")
                    || emailAddress.Contains("hotamil.com")
                    || emailAddress.Contains("hotmial.com")
                    || emailAddress.Contains("@otmail.com")
                    || emailAddress.Contains("yhaoo.com")
                    || emailAddress.Contains("yaho.com")
                    || emailAddress.Contains("jahoo.com")
                    || emailAddress.Contains("outlook.com.")
                    || emailAddress.Contains("email.com")
                    || emailAddress.Contains("wpub")
                    || emailAddress.Contains("jwpup")
                    || emailAddress.Contains("jwpup")
                    || emailAddress.Contains("jw.pub")
                    )
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the text holds any per-recipient placeholder, for example "Hello
        /// [TO_NAME]". Such text has to be filled in and sent separately for each person, while
        /// text without these tags can go to everyone in one message.
        /// </summary>
        internal static bool EmailTagsCanSendTogether(string text)
        {
            if (text.Contains("[TO_NAME]") 
                || text.Contains("[TO_LAST_NAME]") 
                || text.Contains("[TO_GENDER_TITLE]")

                || text.Contains("[CLM_ASSIGNMENTS_ALL]") 
                || text.Contains("[CLM_ASSIGNMENTS_SCHOOL]") 
                || text.Contains("[CLM_ASSIGNMENTS_NON-SCHOO]") 
                || text.Contains("[WEEKEND_ASSIGNMENTS]") 
                || text.Contains("[FIELD_SERVICE_ASSIGNMENTS]") 
                || text.Contains("[DUTIES]") 
                || text.Contains("[ANY_ASSIGNMENTS_DUTIES]") 
                || text.Contains("[PUBLIC_TALK]") 
                || text.Contains("[PUBLIC_TALKS_NOT_CONFIRMED]") 

                || text.Contains("[FIRST_NAME]") 
                || text.Contains("[PERSON_PIN]"))
            {
                return false;
            }

            return true;
        }
    }
}
