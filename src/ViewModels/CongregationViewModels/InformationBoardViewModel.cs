/*
 * Edits two kinds of board entries, announcements (type index 0) and documents (type index 1),
 * which live in the shared data object passed to the constructor. Changing the type index or
 * either selection updates whether a document uses a link or an attachment, then calls RefreshView
 * so the view re-reads every derived Selected* and Is* property. The Selected* properties read and
 * write straight through to the selected model object, checking the announcement first. Commands
 * create, delete, attach files to and reorder entries. Each command needs edit access and a
 * program status other than first login.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Microsoft.Win32;
using MicroMvvm;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class InformationBoardViewModel : ObservableObject
    {
        /// <summary>
        /// Keeps the shared data object. Every list, UI text, access right and ID generator used
        /// below comes from it, so writes through the Selected* setters land on the selected model
        /// objects themselves.
        /// </summary>
        public InformationBoardViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        private int _selectedTypeIndex;
        public int SelectedTypeIndex
        {
            get => _selectedTypeIndex;
            // Both selections are cleared before SetLinkSelected runs. That way it finds no
            // document, and the LinkSelected setter cannot blank the link or attachment of the
            // previously selected entry. RefreshView then re-raises every derived property for the
            // empty selection.
            set
            {
                if (_selectedTypeIndex != value)
                {
                    _selectedTypeIndex = value;
                    RaisePropertyChanged(nameof(SelectedTypeIndex));

                    ClearSelected();

                    SetLinkSelected();

                    RefreshView();
                }
            }
        }

        /// <summary>
        /// An index other than 0 or 1 makes both flags false, and the commands that branch on them
        /// then do nothing.
        /// </summary>
        public bool IsAnnouncementTypeSelected => SelectedTypeIndex == 0;
        public bool IsDocumentTypeSelected => SelectedTypeIndex == 1;

        /// <summary>
        /// This is the upper bound for the expiry picker: 90 days from now for announcements, and
        /// 365 days for documents or any other index. It is recomputed on every read, so
        /// RefreshView raises it to move the limit when the type changes.
        /// </summary>
        public DateTime MaximumExpiryDate
        {
            get
            {
                if (!IsAnnouncementTypeSelected)
                {
                    return DateTime.Now.AddDays(365);
                }
                else
                {
                    return DateTime.Now.AddDays(90);
                }
            }
        }

        /// <summary>
        /// This is the lower bound for the display-after picker, one day before now. It admits the
        /// yesterday-at-21:30 default given to new entries.
        /// </summary>
        public DateTime MinimumDisplayAfterDate => DateTime.Now.AddDays(-1);

        /// <summary>
        /// Both setters run their own change logic. Clearing the document also resets LinkSelected,
        /// and each setter refreshes the view.
        /// </summary>
        private void ClearSelected()
        {
            SelectedCongregationAnnouncement = null;
            SelectedCongregationDocument = null;
        }

        private CongregationAnnouncement _selectedCongregationAnnouncement;
        public CongregationAnnouncement SelectedCongregationAnnouncement
        {
            get => _selectedCongregationAnnouncement;
            // Selecting an announcement leaves LinkSelected alone, because only documents carry
            // the link/attachment choice.
            set
            {
                if (_selectedCongregationAnnouncement != value)
                {
                    _selectedCongregationAnnouncement = value;
                    RaisePropertyChanged(nameof(SelectedCongregationAnnouncement));

                    RefreshView();
                }
            }
        }

        private CongregationDocument _selectedCongregationDocument;
        public CongregationDocument SelectedCongregationDocument
        {
            get => _selectedCongregationDocument;
            // The field is assigned before SetLinkSelected, so the link/attachment choice, and any
            // blanking it causes, applies to the newly selected document. For example, selecting a
            // document with a non-blank Link sets LinkSelected true, which blanks that document's
            // attachment path and download URL.
            set
            {
                if (_selectedCongregationDocument != value)
                {
                    _selectedCongregationDocument = value;
                    RaisePropertyChanged(nameof(SelectedCongregationDocument));

                    SetLinkSelected();

                    RefreshView();
                }
            }
        }

        private bool _linkSelected;
        /// <summary>
        /// For documents, a link and a file attachment exclude each other. Turning this on blanks
        /// the selected document's attachment local path and download URL, and turning it off
        /// blanks its Link. The matching display property is raised so the view drops the cleared
        /// value.
        /// </summary>
        public bool LinkSelected
        {
            get => _linkSelected;
            set
            {
                if (_linkSelected != value)
                {
                    _linkSelected = value;

                    if (value == true)
                    {
                        SelectedCongregationDocument.AttachmentLocalPath = SelectedCongregationDocument.AttachmentDownloadURL = "";

                        RaisePropertyChanged(nameof(SelectedAttachmentName));
                    }
                    else if (SelectedCongregationDocument != null)
                    {
                        SelectedCongregationDocument.Link = "";

                        RaisePropertyChanged(nameof(SelectedLink));
                    }

                    RaisePropertyChanged(nameof(LinkSelected));
                }
            }
        }

        /// <summary>
        /// These need both the matching type index and a non-null selection, so a leftover
        /// selection of the other kind does not count.
        /// </summary>
        public bool IsAnnouncementSelected => SelectedTypeIndex == 0 && SelectedCongregationAnnouncement != null;
        public bool IsDocumentSelected => SelectedTypeIndex == 1 && SelectedCongregationDocument != null;
        public bool IsObjectSelected => IsAnnouncementSelected || IsDocumentSelected;

        /// <summary>
        /// The announcement is checked first, then the document. The result is 0 when nothing is
        /// selected.
        /// </summary>
        public int SelectedID
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.ID;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.ID;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// This uses the same precedence as SelectedID and returns empty text with no selection.
        /// The setter only writes to the model and raises no change itself.
        /// </summary>
        public string SelectedTitle
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.Title;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.Title;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (SelectedCongregationAnnouncement != null && SelectedCongregationAnnouncement.Title != value)
                {
                    SelectedCongregationAnnouncement.Title = value;
                }
                else if (SelectedCongregationDocument != null && SelectedCongregationDocument.Title != value)
                {
                    SelectedCongregationDocument.Title = value;
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole stored DateTime, time of day included, and raises the
        /// change even when nothing was written. With no selection the getter returns the default
        /// DateTime.
        /// </summary>
        public DateTime SelectedDisplayAfterDate
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.DisplayAfterDate;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.DisplayAfterDate;
                }
                else
                {
                    return new DateTime();
                }
            }
            set
            {
                if (SelectedCongregationAnnouncement != null && SelectedCongregationAnnouncement.DisplayAfterDate != value)
                {
                    SelectedCongregationAnnouncement.DisplayAfterDate = value;
                }
                else if (SelectedCongregationDocument != null && SelectedCongregationDocument.DisplayAfterDate != value)
                {
                    SelectedCongregationDocument.DisplayAfterDate = value;
                }

                RaisePropertyChanged(nameof(SelectedDisplayAfterDate));
            }
        }

        /// <summary>
        /// Reads the same stored DateTime as SelectedDisplayAfterDate, so a separate time control
        /// can edit the time of day.
        /// </summary>
        public DateTime SelectedDisplayAfterTime
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.DisplayAfterDate;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.DisplayAfterDate;
                }
                else
                {
                    return new DateTime();
                }
            }
            set
            {
                if (SelectedCongregationAnnouncement != null && SelectedCongregationAnnouncement.DisplayAfterDate != value)
                {
                    // Keeps the stored date and replaces only hours and minutes, dropping seconds.
                    // For example, a stored yesterday 21:30 set with a value at 08:15:40 becomes
                    // yesterday 08:15:00.
                    TimeSpan timeSpan = new TimeSpan(value.Hour, value.Minute, 0);
                    SelectedCongregationAnnouncement.DisplayAfterDate = SelectedCongregationAnnouncement.DisplayAfterDate.Date + timeSpan;
                }
                else if (SelectedCongregationDocument != null && SelectedCongregationDocument.DisplayAfterDate != value)
                {
                    TimeSpan timeSpan = new TimeSpan(value.Hour, value.Minute, 0);
                    SelectedCongregationDocument.DisplayAfterDate = SelectedCongregationDocument.DisplayAfterDate.Date + timeSpan;
                }

                RaisePropertyChanged(nameof(SelectedDisplayAfterTime));
            }
        }

        /// <summary>
        /// As with the display-after date, the value is written whole and raised after every set;
        /// MaximumExpiryDate supplies the allowed upper bound.
        /// </summary>
        public DateTime SelectedExpiryDate
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.ExpiryDate;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.ExpiryDate;
                }
                else
                {
                    return new DateTime();
                }
            }
            set
            {
                if (SelectedCongregationAnnouncement != null && SelectedCongregationAnnouncement.ExpiryDate != value)
                {
                    SelectedCongregationAnnouncement.ExpiryDate = value;
                }
                else if (SelectedCongregationDocument != null && SelectedCongregationDocument.ExpiryDate != value)
                {
                    SelectedCongregationDocument.ExpiryDate = value;
                }

                RaisePropertyChanged(nameof(SelectedExpiryDate));
            }
        }

        /// <summary>
        /// Shows the model's LocalFileName when it has non-whitespace text; otherwise it falls back
        /// to the ProgramUI.None text.
        /// </summary>
        public string SelectedAttachmentName
        {
            get
            {
                if (SelectedCongregationAnnouncement != null && !string.IsNullOrWhiteSpace(SelectedCongregationAnnouncement.LocalFileName))
                {
                    return SelectedCongregationAnnouncement.LocalFileName;
                }
                else if (SelectedCongregationDocument != null && !string.IsNullOrWhiteSpace(SelectedCongregationDocument.LocalFileName))
                {
                    return SelectedCongregationDocument.LocalFileName;
                }
                else
                {
                    return JWSchedulerDataObject.ProgramUI.None;
                }
            }
        }

        /// <summary>
        /// The setter only writes through. The LinkSelected setter raises this property when it
        /// blanks a document's link.
        /// </summary>
        public string SelectedLink
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return SelectedCongregationAnnouncement.Link;
                }
                else if (SelectedCongregationDocument != null)
                {
                    return SelectedCongregationDocument.Link;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                if (SelectedCongregationAnnouncement != null && SelectedCongregationAnnouncement.Link != value)
                {
                    SelectedCongregationAnnouncement.Link = value;
                }
                else if (SelectedCongregationDocument != null && SelectedCongregationDocument.Link != value)
                {
                    SelectedCongregationDocument.Link = value;
                }
            }
        }

        /// <summary>
        /// Order is zero-based in the model and shown one-based, so Order 0 displays as "1". It is
        /// returned as text so that no selection can show as empty.
        /// </summary>
        public string SelectedDisplayOrder
        {
            get
            {
                if (SelectedCongregationAnnouncement != null)
                {
                    return (SelectedCongregationAnnouncement.Order + 1).ToString();
                }
                else if (SelectedCongregationDocument != null)
                {
                    return (SelectedCongregationDocument.Order + 1).ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// A document counts as a link entry when its Link has non-whitespace text. With no
        /// document selected, LinkSelected becomes false.
        /// </summary>
        private void SetLinkSelected()
        {
            if (SelectedCongregationDocument != null && !string.IsNullOrWhiteSpace(SelectedCongregationDocument.Link))
            {
                LinkSelected = true;
            }
            else
            {
                LinkSelected = false;
            }
        }

        /// <summary>
        /// The Selected* and Is* properties are computed without backing fields, so the view only
        /// sees a new selection or an edited model after these notifications. Call this after any
        /// change that affects them.
        /// </summary>
        private void RefreshView()
        {
            RaisePropertyChanged(nameof(IsAnnouncementTypeSelected));
            RaisePropertyChanged(nameof(IsDocumentTypeSelected));
            
            RaisePropertyChanged(nameof(IsAnnouncementSelected));
            RaisePropertyChanged(nameof(IsDocumentSelected));
            RaisePropertyChanged(nameof(IsObjectSelected));

            RaisePropertyChanged(nameof(SelectedID));
            RaisePropertyChanged(nameof(SelectedTitle));
            RaisePropertyChanged(nameof(SelectedDisplayAfterDate));
            RaisePropertyChanged(nameof(SelectedDisplayAfterTime));
            RaisePropertyChanged(nameof(SelectedExpiryDate));
            RaisePropertyChanged(nameof(SelectedAttachmentName));
            RaisePropertyChanged(nameof(SelectedLink));
            RaisePropertyChanged(nameof(SelectedDisplayOrder));

            RaisePropertyChanged(nameof(MaximumExpiryDate));
        }

        /// <summary>
        /// A new command object is built on every read. Creating an entry needs no selection, only
        /// a congregation with a non-empty ID, edit access and a status other than first login.
        /// </summary>
        public ICommand NewObject => new RelayCommand(NewObjectExecute, CanNewObjectExecute);
        private bool CanNewObjectExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.Congregation.ID != "" && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// New entries go to the top. Every existing announcement, or every document of the
        /// DocumentAndLetter type, moves down one place before the new entry takes Order 0. For
        /// example, orders 0, 1 and 2 become 1, 2 and 3, and the new entry is 0.
        /// </summary>
        public void NewObjectExecute()
        {
            if (IsAnnouncementTypeSelected)
            {
                foreach (CongregationAnnouncement item in JWSchedulerDataObject.CongregationAnnouncementsList)
                {
                    item.Order++;
                }

                // Assigning through the property selects the new entry and refreshes the view
                // before the entry is added to the shared list. The new entry gets the placeholder
                // title in angle brackets, shows from yesterday at 21:30 and expires 30 days from
                // now.
                SelectedCongregationAnnouncement = new CongregationAnnouncement()
                {
                    ID = JWSchedulerDataObject.CongregationAnnouncementsNextID(),
                    Title = $"<{JWSchedulerDataObject.CongregationLanguageUI.Announcement}>",
                    DisplayAfterDate = new DateTime(DateTime.Now.AddDays(-1).Year, DateTime.Now.AddDays(-1).Month, DateTime.Now.AddDays(-1).Day, 21, 30, 0),
                    ExpiryDate = DateTime.Now.AddDays(30),
                    Order = 0,
                };

                JWSchedulerDataObject.AddUpdateCongregationAnnouncement(SelectedCongregationAnnouncement, false);
            }
            else if (IsDocumentTypeSelected)
            {
                // Only DocumentAndLetter documents are shifted; documents of other types in the
                // same list keep their Order.
                foreach (CongregationDocument item in JWSchedulerDataObject.CongregationDocumentsList.Where(x => x.Type == InformationBoardTypes.DocumentAndLetter))
                {
                    item.Order++;
                }

                SelectedCongregationDocument = new CongregationDocument()
                {
                    ID = JWSchedulerDataObject.CongregationDocumentsNextID(),
                    Type = InformationBoardTypes.DocumentAndLetter,
                    Title = $"<{JWSchedulerDataObject.CongregationLanguageUI.Document}>",
                    DisplayAfterDate = new DateTime(DateTime.Now.AddDays(-1).Year, DateTime.Now.AddDays(-1).Month, DateTime.Now.AddDays(-1).Day, 21, 30, 0),
                    ExpiryDate = DateTime.Now.AddDays(30),
                    Order = 0,
                };

                JWSchedulerDataObject.AddUpdateCongregationDocument(SelectedCongregationDocument, false);
            }
        }

        public ICommand DeleteObject => new RelayCommand(DeleteObjectExecute, CanDeleteObjectExecute);
        /// <summary>
        /// Deleting needs a selection of the current type, edit access and a status other than
        /// first login.
        /// </summary>
        private bool CanDeleteObjectExecute()
        {
            return IsObjectSelected && (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit);
        }
        private void DeleteObjectExecute()
        {
            // The confirmation dialog is modal over the main window. Deletion runs only when it
            // returns true, and the type index picks which list the ID is removed from.
            var deleteApprovalView = new CustomWarningSmallView($"{JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData}", $"{JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure}")
            {
                Owner = Application.Current.MainWindow,
                DataContext = this,
            };

            if (deleteApprovalView.ShowDialog() == true)
            {
                if (SelectedTypeIndex == 0)
                {
                    JWSchedulerDataObject.DeleteCongregationAnnouncement(SelectedCongregationAnnouncement.ID);
                }
                else if (SelectedTypeIndex == 1)
                {
                    JWSchedulerDataObject.DeleteCongregationDocument(SelectedCongregationDocument.ID);
                }
            }
        }

        public ICommand AddAttachment => new RelayCommand(AddAttachmentExecute, CanAddAttachmentExecute);
        /// <summary>
        /// Enabled only while the selected entry has no attachment path, so an existing attachment
        /// must be removed first.
        /// </summary>
        private bool CanAddAttachmentExecute()
        {
            return IsObjectSelected && (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit) && ((IsAnnouncementSelected && string.IsNullOrWhiteSpace(SelectedCongregationAnnouncement.AttachmentLocalPath)) || (IsDocumentSelected && string.IsNullOrWhiteSpace(SelectedCongregationDocument.AttachmentLocalPath)));
        }
        private void AddAttachmentExecute()
        {
            // Attachments are refused with a message unless the congregation has sharing turned
            // on.
            if (!JWSchedulerDataObject.Congregation.CongregationSharingEnabled)
            {
                // Dispatcher.Invoke runs the message dialog on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var congregationSharingView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CongregationSharingNotEnabled)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this,
                    };

                    congregationSharingView.ShowDialog();
                });
            }
            else
            {
                // The filter limits the picker to PDF, JPG and PNG files.
                OpenFileDialog openFileDialog = new OpenFileDialog()
                {
                    Filter = "Supported Types (.pdf, .jpg, .png)|*.pdf;*.jpg;*.png"
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    // FileInfo.Length is in bytes. A file larger than 2097152 bytes gets an error
                    // dialog, and nothing is stored on the entry.
                    if (new FileInfo(openFileDialog.FileName).Length > 2097152)
                    {
                        var errorView = new CustomErrorSmallView($"{JWSchedulerDataObject.ProgramUI.AttachmentTooLarge}", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this,
                        };

                        errorView.ShowDialog();
                    }
                    else
                    {
                        if (SelectedTypeIndex == 0)
                        {
                            // Random.Next with these bounds gives 1000 to 9998 inclusive, because
                            // the upper bound is exclusive. Only the local path is stored here;
                            // the file is not copied.
                            SelectedCongregationAnnouncement.AttachmentID = JWSchedulerDataObject.Random.Next(1000, 9999);
                            SelectedCongregationAnnouncement.AttachmentLocalPath = openFileDialog.FileName;
                        }
                        else if (SelectedTypeIndex == 1)
                        {
                            SelectedCongregationDocument.AttachmentID = JWSchedulerDataObject.Random.Next(1000, 9999);
                            SelectedCongregationDocument.AttachmentLocalPath = openFileDialog.FileName;
                        }

                        // Refreshing makes SelectedAttachmentName show the chosen file name
                        // instead of the none text.
                        RefreshView();
                    }
                }
            }
        }

        public ICommand RemoveAttachment => new RelayCommand(RemoveAttachmentExecute, CanRemoveAttachmentExecute);
        /// <summary>
        /// This mirrors CanAddAttachmentExecute: the command is enabled only when the selected
        /// entry of the current type has an attachment path.
        /// </summary>
        private bool CanRemoveAttachmentExecute()
        {
            return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit && ((IsAnnouncementSelected && !string.IsNullOrWhiteSpace(SelectedCongregationAnnouncement.AttachmentLocalPath)) || (IsDocumentSelected && !string.IsNullOrWhiteSpace(SelectedCongregationDocument.AttachmentLocalPath)));
        }
        /// <summary>
        /// Blanks both the local path and the download URL and resets AttachmentID to 0, which
        /// makes AddAttachment available again.
        /// </summary>
        private void RemoveAttachmentExecute()
        {
            if (SelectedTypeIndex == 0)
            {
                SelectedCongregationAnnouncement.AttachmentLocalPath = SelectedCongregationAnnouncement.AttachmentDownloadURL = "";
                SelectedCongregationAnnouncement.AttachmentID = 0;
            }
            else if (SelectedTypeIndex == 1)
            {
                SelectedCongregationDocument.AttachmentLocalPath = SelectedCongregationDocument.AttachmentDownloadURL = "";
                SelectedCongregationDocument.AttachmentID = 0;
            }

            RefreshView();
        }

        public ICommand OrderUp => new RelayCommand(OrderUpExecute, CanOrderUpExecute);
        /// <summary>
        /// Enabled for any selection. OrderUpExecute itself ignores a move past the top.
        /// </summary>
        private bool CanOrderUpExecute()
        {
            return IsObjectSelected && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Moves the selected entry up by swapping Order values with the entry just before it,
        /// using list positions rather than stored Order values. For example, a selection at index
        /// 2 gets Order 1 and the entry at index 1 gets Order 2. At index 0, or when the entry is
        /// not in the list (index -1), nothing changes.
        /// </summary>
        private void OrderUpExecute()
        {
            if (SelectedTypeIndex == 0)
            {
                int index = JWSchedulerDataObject.CongregationAnnouncementsList.IndexOf(SelectedCongregationAnnouncement);

                if (index > 0)
                {
                    CongregationAnnouncement congregationAnnouncement = JWSchedulerDataObject.CongregationAnnouncementsList[index - 1];

                    if (congregationAnnouncement != null)
                    {
                        congregationAnnouncement.Order = index;
                    }

                    SelectedCongregationAnnouncement.Order = index - 1;
                }
            }
            else if (SelectedTypeIndex == 1)
            {
                int index = JWSchedulerDataObject.CongregationDocumentsList.IndexOf(SelectedCongregationDocument);

                if (index > 0)
                {
                    CongregationDocument congregationDocument = JWSchedulerDataObject.CongregationDocumentsList[index - 1];

                    if (congregationDocument != null)
                    {
                        congregationDocument.Order = index;
                    }

                    SelectedCongregationDocument.Order = index - 1;
                }
            }

            // Only Order values change here and only SelectedDisplayOrder is raised; this method
            // does not move the list positions themselves.
            RaisePropertyChanged(nameof(SelectedDisplayOrder));
        }

        public ICommand OrderDown => new RelayCommand(OrderDownExecute, CanOrderDownExecute);
        private bool CanOrderDownExecute()
        {
            return IsObjectSelected && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.FirstLogin && JWSchedulerDataObject.UserAccess.InformationBoardAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// This mirrors OrderUpExecute towards the end. For example, a selection at index 1 of 4
        /// gets Order 2 and the entry at index 2 gets Order 1. The last entry is left unchanged.
        /// </summary>
        private void OrderDownExecute()
        {
            if (SelectedTypeIndex == 0)
            {
                int index = JWSchedulerDataObject.CongregationAnnouncementsList.IndexOf(SelectedCongregationAnnouncement);

                if (index < JWSchedulerDataObject.CongregationAnnouncementsList.Count - 1)
                {
                    CongregationAnnouncement congregationAnnouncement = JWSchedulerDataObject.CongregationAnnouncementsList[index + 1];
                    
                    if (congregationAnnouncement != null)
                    {
                        congregationAnnouncement.Order = index;
                    }

                    SelectedCongregationAnnouncement.Order = index + 1;
                }
            }
            else if (SelectedTypeIndex == 1)
            {
                int index = JWSchedulerDataObject.CongregationDocumentsList.IndexOf(SelectedCongregationDocument);

                if (index < JWSchedulerDataObject.CongregationDocumentsList.Count - 1)
                {
                    CongregationDocument congregationDocument = JWSchedulerDataObject.CongregationDocumentsList[index + 1];

                    if (congregationDocument != null)
                    {
                        congregationDocument.Order = index;
                    }

                    SelectedCongregationDocument.Order = index + 1;
                }
            }

            RaisePropertyChanged(nameof(SelectedDisplayOrder));
        }
    }
}
