/*
 * Holds the content of one midweek meeting as a flat set of public properties for XmlSerializer:
 * three songs, treasures items, four apply parts, two living parts, a study section, and several
 * line numbers and a file name. Every member except Date has a DefaultValue equal to its
 * initializer. So the serializer leaves out any field still at its default, and a reader missing
 * that element keeps the initializer value. These are plain auto-properties, so setting them
 * raises no PropertyChanged even though the class derives from ObservableObject.
 */
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace JW_Scheduler.Models
{
    public class MidweekMeetingData : ObservableObject
    {
        /// <summary>
        /// Date has no DefaultValue, so it is written for every instance; if it is never set, it
        /// stays DateTime.MinValue.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// A song number of 0 matches the DefaultValue, so it is not written, and an absent Song
        /// element reads back as 0.
        /// </summary>
        [XmlElement, DefaultValue(0)]
        public int Song1 { get; set; } = 0;
        [XmlElement, DefaultValue(0)]
        public int Song2 { get; set; } = 0;
        [XmlElement, DefaultValue(0)]
        public int Song3 { get; set; } = 0;

        /// <summary>
        /// Empty strings equal the DefaultValue and are omitted, so an element written as empty and
        /// one never written load the same way.
        /// </summary>
        [XmlElement, DefaultValue("")]
        public string LanguageCode { get; set; } = "";

        [XmlElement, DefaultValue("")]
        public string TreasuresTalkTheme { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string SpiritualGemsDescription { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string BibleReadingDescription { get; set; } = "";

        [XmlElement, DefaultValue(0)]
        public int Apply1Length { get; set; } = 0;

        /// <summary>
        /// The enum default works like the others: None is not written, and a missing Apply1Type
        /// element leaves the value at None.
        /// </summary>
        [XmlElement, DefaultValue(ApplyPartTypes.None)]
        public ApplyPartTypes Apply1Type { get; set; } = ApplyPartTypes.None;
        [XmlElement, DefaultValue("")]
        public string Apply1Title { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Apply1Description { get; set; } = "";

        [XmlElement, DefaultValue(0)]
        public int Apply2Length { get; set; } = 0;

        [XmlElement, DefaultValue(ApplyPartTypes.None)]
        public ApplyPartTypes Apply2Type { get; set; } = ApplyPartTypes.None;
        [XmlElement, DefaultValue("")]
        public string Apply2Title { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Apply2Description { get; set; } = "";

        [XmlElement, DefaultValue(0)]
        public int Apply3Length { get; set; } = 0;

        [XmlElement, DefaultValue(ApplyPartTypes.None)]
        public ApplyPartTypes Apply3Type { get; set; } = ApplyPartTypes.None;
        [XmlElement, DefaultValue("")]
        public string Apply3Title { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Apply3Description { get; set; } = "";

        [XmlElement, DefaultValue(0)]
        public int Apply4Length { get; set; } = 0;

        /// <summary>
        /// These separate attribute lines behave the same as the combined form used for the other
        /// apply parts.
        /// </summary>
        [XmlElement]
        [DefaultValue(ApplyPartTypes.None)]
        public ApplyPartTypes Apply4Type { get; set; } = ApplyPartTypes.None;
        [XmlElement, DefaultValue("")]
        public string Apply4Title { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Apply4Description { get; set; } = "";

        [XmlElement, DefaultValue(0)]
        public int Living1Length { get; set; } = 0;
        [XmlElement, DefaultValue("")]
        public string Living1Theme { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Living1Description { get; set; } = "";
        /// <summary>
        /// False is omitted from the output, so only local-needs parts set to true appear in the
        /// XML.
        /// </summary>
        [XmlElement, DefaultValue(false)]
        public bool Living1LocalNeeds { get; set; } = false;

        [XmlElement, DefaultValue(0)]
        public int Living2Length { get; set; } = 0;
        [XmlElement, DefaultValue("")]
        public string Living2Theme { get; set; } = "";
        [XmlElement, DefaultValue("")]
        public string Living2Description { get; set; } = "";
        [XmlElement, DefaultValue(false)]
        public bool Living2LocalNeeds { get; set; } = false;

        /// <summary>
        /// ElementName fixes the short XML tag, so renaming the property keeps old files readable,
        /// but changing the string makes saved files load this field as 0.
        /// </summary>
        [XmlElement(ElementName = "CBSL"), DefaultValue(0)]
        public int CBSLine { get; set; } = 0;
        [XmlElement, DefaultValue(0)]
        public int CBSPartNumber { get; set; } = 0;
        [XmlElement, DefaultValue("")]
        public string CBSDescription { get; set; } = "";
        [XmlElement(ElementName = "FN"), DefaultValue("")]
        public string EPUBFileName { get; set; } = "";

        /// <summary>
        /// These line fields also store under short tags, and a tag that is missing on read leaves
        /// the field at 0.
        /// </summary>
        [XmlElement(ElementName = "BRL"), DefaultValue(0)]
        public int BibleReadingLine { get; set; } = 0;
        [XmlElement(ElementName = "AL"), DefaultValue(0)]
        public int ApplyLine { get; set; } = 0;
        [XmlElement(ElementName = "LACL"), DefaultValue(0)]
        public int LivingAsChristiansLine { get; set; } = 0;
        [XmlElement(ElementName = "LL2"), DefaultValue(0)]
        public int Living2Line { get; set; } = 0;
    }
}
