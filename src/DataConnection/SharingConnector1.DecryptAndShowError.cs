using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using JW_Scheduler.Views.OtherViews;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;

namespace JW_Scheduler.DataConnection
{
    public partial class SharingConnector1 : ObservableObject
    {
        /// <summary>
        /// Decrypts and decompresses encrypted string data used for import or to share.
        /// returns success, resultData
        /// if success is true, it contains the decompressed string
        /// if success is false, it contains the error details
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>

        private (bool success, string resultData) DecryptDecompressSharedData(string dataString)
        {
            // NOTE: shared data is encrypted with the sharing ID (congregation sharing ID) SC_Code, and ShareKey
            // the congregation's sharing ID and share key should not be shared to anyone, and is
            // handled by this apps manager.

            try
            {
                // Empty or whitespace input returns failure with an empty message.
                if (!string.IsNullOrWhiteSpace(dataString))
                {
                    // first get the hash of the key  CongregationID + SC_Code + ShareKey;
                    // Note this makes the decryption a little different than other areas that uses the TransferKey
                    // and is set up so that shared data can be easily decrypted from the download
                    var combinedKey = _congregationID + JWSchedulerDataObject.Config.SC_CODE + JWSchedulerDataObject.Settings.TransferKey;
                    // The key is the SHA-256 hash of the three values joined together. A change to
                    // any one of them makes data encrypted earlier impossible to decrypt.
                    var combinedKeyHash = HelperMethods.GetStringSha256Hash(combinedKey);

                    var decryptedString = StringCipher.DecryptArgon2idAES256(dataString, combinedKeyHash);

                    // The cipher reports a wrong key through this sentinel value as well as by
                    // throwing.
                    if (decryptedString != ProgramConstants.UNABLE_TO_DECRYPT)
                    {
                        // decompress the data
                        return (true, StringCompressor.DecompressGZip(decryptedString));
                    }
                    else
                    {
                        // The failure text is the sentinel, the server region and the congregation
                        // ID, joined by "|".
                        return (false, ProgramConstants.UNABLE_TO_DECRYPT + "|" + JWSchedulerDataObject.Settings.SharingServerRegion.ToString() + "|" + _congregationID);
                    }
                }
                else
                {
                    return (false, "");
                }

            }
            // The computed authentication tag did not match the input authentication tag. MEANS THAT THE KEY WAS PROBABLY INCORRECT.
            catch (CryptographicException ex)
            {
                // All three catches build the same message, so callers see one format whatever
                // went wrong.
                return (false, JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + ex.GetType() + " " + ex.ToString() + "]");
            }
            catch (FormatException ex)
            {
                return (false, JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + ex.GetType() + " " + ex.ToString() + "]");
            }
            catch (Exception ex)
            {
                return (false, JWSchedulerDataObject.ProgramUI.DataCouldNotBeDecrypted + " [" + ex.GetType() + " " + ex.ToString() + "]");
            }
        }

        /// <summary>
        /// annoying but needed is to pass in the window.datacontext AND the window.owner creates a crash
        /// </summary>
        /// <param name="ex"></param>
        private void ShowExceptionMessage(Exception ex)
        {
            StackTrace st;
            int line = 0;
            // Passing true reads file and line data from debug symbols. Without symbols
            // GetFileLineNumber gives 0. The last frame is the outermost method in the exception's
            // trace.
            st = new StackTrace(ex, true);
            //Get the first stack frame
            var frame = st.GetFrame(st.FrameCount - 1);
            //Get the file line number from the stack frame
            line = frame.GetFileLineNumber();

            // The window must be created on the UI thread. Invoke is synchronous, so the caller
            // waits until the modal dialog is closed.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var __ = new CustomErrorCrashView("SharingConnector1() - Line: " + line.ToString() + Environment.NewLine + ex.ToString()) 
                { 
                    Owner = Application.Current.MainWindow,
                    DataContext = this
                }.ShowDialog();
            }));
        }
    }
}
