/*
 * Holds a single date and nothing else, with no behaviour of its own.
 */
using System;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerSharingLog
    {
        public DateTime Date { get; set; }
    }
}
