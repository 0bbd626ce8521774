using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using System;
using System.IO;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Every writer catches its own file errors, so a failed write never reaches the caller. The
    /// text is built before the try.
    /// </summary>
    public static class LogWriter
    {
        /// <summary>
        /// Write an error to the error log.
        /// </summary>
        /// <param name="error">Error message</param>
        public static void WriteErrorLog(string error)
        {
            // One file per local day. The folder constant is joined without a separator, so it
            // must end with one; WriteStartupLog adds its own.
            string fileName = ProgramConstants.ERROR_LOGS_FOLDER + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            // Layout: date, time, ERROR with program and build version, then the message and a
            // blank line.
            string dataToAdd = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " ERROR (" + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + ")" + Environment.NewLine + error + Environment.NewLine + Environment.NewLine;

            try
            {
                // AppendAllText creates the file but not the folder; a missing folder fails
                // silently.
                File.AppendAllText(fileName, dataToAdd);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Write last startup results to the last startup log.
        /// </summary>
        /// <param name="startupLog">Startup results</param>
        public static void WriteStartupLog(string startupLog)
        {
            try
            {
                // Overwritten each time, so only the latest startup is kept.
                File.WriteAllText(ProgramConstants.LOGS_FOLDER + "\\Last Startup Log.txt", startupLog);
            }
            catch (Exception ex)
            {
                WriteErrorLog("WriteStartupLog() " + ex.ToString());
            }
        }

        /// <summary>
        /// Write data maintenance log containing what data was deleted during data maintenance.
        /// </summary>
        /// <param name="dataMaintenanceLog">Log containing what data was deleted</param>
        public static void WriteDataMaintenanceLog(string dataMaintenanceLog)
        {
            string fileName = ProgramConstants.DATA_MAINTENANCE_LOGS_FOLDER + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";

            try
            {
                // Appended as given, with no timestamp or line break added.
                File.AppendAllText(fileName, dataMaintenanceLog);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Write all newly modified data as it's coming in.
        /// </summary>
        /// <param name="jWSchedulerDataObject">Data type class</param>
        /// <param name="data">data to log</param>
        /// <param name="deleted">True if data is marked as deleted, false if data is new</param>
        public static void WriteAddUpdateDeleteDataLog(JWSchedulerDataObject jWSchedulerDataObject, dynamic data, bool deleted, bool fromSharing = false, bool fromApp = false)
        {
            string fileName = ProgramConstants.DATA_ADD_UPDATE_DELETE_LOGS_FOLDER + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            string dataToAdd = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " ";

            // AddUpdate/Deleted
            if (deleted)
                dataToAdd += jWSchedulerDataObject.ProgramUI.Delete.ToUpper() + " ";
            else
                dataToAdd += jWSchedulerDataObject.ProgramUI.AddUpdate.ToUpper() + " ";

            // Type of data being logged
            dataToAdd += HelperMethods.GetDataLogTypeName(jWSchedulerDataObject, data);

            // From
            string from = "from Local";
            // fromSharing wins when both flags are set.
            if (fromSharing)
                from = "from Sharing";
            else if (fromApp)
                from = "from NW Publisher app";

            // data must expose ID and Timestamp; a missing member throws at runtime outside the
            // try.
            dataToAdd += " (ID: " + data.ID + ", timestamp: " + data.Timestamp + ", " + from + ")" + Environment.NewLine;

            try
            {
                File.AppendAllText(fileName, dataToAdd);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Write all expired data that is getting deleted during data maintenance.
        /// </summary>
        /// <param name="jWSchedulerDataObject">Data type class</param>
        /// <param name="data">data to log</param>
        public static void WriteExpiredDataLog(JWSchedulerDataObject jWSchedulerDataObject, dynamic data)
        {
            string fileName = ProgramConstants.DATA_EXPIRED_LOGS_FOLDER + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            string dataToAdd = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss") + " ";

            // Expiry Date
            DateTime? expiryDate = data.ExpiryDate;

            // Type of data being logged
            dataToAdd += HelperMethods.GetDataLogTypeName(jWSchedulerDataObject, data);

            // data.ExpiryDate must be set; .Value throws on null, outside the try.
            dataToAdd += " (ID: " + data.ID + ", timestamp: " + data.Timestamp + ", Expiry Date: " + expiryDate.Value.ToString(jWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;

            try
            {
                File.AppendAllText(fileName, dataToAdd);
            }
            catch (Exception ex) { }
        }
    }
}
