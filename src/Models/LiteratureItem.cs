using JW_Scheduler.UI_Objects;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using MicroMvvm;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Dynamic;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Observable model persisted with Newtonsoft.Json under one-letter keys. Renaming a key
    /// orphans the data already stored under the old one.
    /// </summary>
    public class LiteratureItem : ObservableObject
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Included even at its default of 0, so the value is written even if the serializer
        /// settings skip defaults.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public long Timestamp { get; set; }
        /// <summary>
        /// Setter-only and private: JSON still stored under "ts" fills Timestamp on load. With no
        /// getter it is never written back out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ts")]
        private long TimestampOLD { set { Timestamp = value; } }

        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public bool Deleted { get; set; }


        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include)]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Leaves a tombstone instead of removing the item. DeleteLog must take FullTitle before
        /// the fields below are blanked, or the log would be empty.
        /// </summary>
        public void Delete(long timestamp)
        {
            Deleted = true;
            DeleteLog = FullTitle;
            Timestamp = timestamp;

            ItemNumber = Symbol = Title = "";
            Category = 0;
            // Deleted data expires DATA_EXPIRY_DAYS_DELETED_DATA days after the moment of
            // deletion, in UTC.
            ExpiryDate = DateTime.UtcNow.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_DELETED_DATA);
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "p")]
        public bool Inbuilt { get; set; }

        private int _category;
        [Newtonsoft.Json.JsonProperty(PropertyName = "a")]
        public int Category
        {
            get { return _category; }
            set
            {
                if (_category != value)
                {
                    _category = value;
                    RaisePropertyChanged("Category");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "log")]
        public string DeleteLog { get; set; } = "";

        private string _itemNumber;
        [Newtonsoft.Json.JsonProperty(PropertyName = "b")]
        public string ItemNumber
        {
            get { return _itemNumber; }
            set
            {
                if (_itemNumber != value)
                {
                    _itemNumber = value;
                    RaisePropertyChanged("ItemNumber");
                    // FullTitle is derived from this value, so its bindings are told to refresh
                    // too.
                    RaisePropertyChanged("FullTitle");
                }
            }
        }

        private string _symbol;
        [Newtonsoft.Json.JsonProperty(PropertyName = "c")]
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;
                    RaisePropertyChanged("Symbol");
                    RaisePropertyChanged("FullTitle");
                }
            }
        }

        private string _title = "";
        [Newtonsoft.Json.JsonProperty(PropertyName = "d")]
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged("Title");
                    RaisePropertyChanged("FullTitle");
                }
            }
        }

        /// <summary>
        /// Skips empty parts: "12", "Title", "ab" gives "12 Title (ab)". A Symbol alone gives "
        /// (ab)" with a leading space, and all empty gives "".
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string FullTitle
        {
            get
            {
                string fullTitle = "";

                if (!string.IsNullOrEmpty(ItemNumber))
                    fullTitle += $"{ItemNumber} ";

                if (!string.IsNullOrEmpty(Title))
                    fullTitle += Title;

                if (!string.IsNullOrEmpty(Symbol))
                    fullTitle += $" ({Symbol})";

                return fullTitle;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string CategoryName { get; set; } = "";

        /// <summary>
        /// Category only follows CategoryName when this is called. Any unmatched name, including
        /// "", maps to 6.
        /// </summary>
        public void UpdateCategory()
        {
            if (CategoryName == "AnnualItems")
                Category = 0;
            else if (CategoryName == "Bibles")
                Category = 1;
            else if (CategoryName == "Books")
                Category = 2;
            else if (CategoryName == "BrochuresAndBooklets")
                Category = 3;
            else if (CategoryName == "Tracts")
                Category = 4;
            else if (CategoryName == "VideosDVDs")
                Category = 5;
            else
                Category = 6;
        }
    }


}
