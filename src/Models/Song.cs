/*
 * A song number with its title, which defaults to empty.
 */
using MicroMvvm;

namespace JW_Scheduler.Models
{
    public class Song : ObservableObject
    {
        public int Number { get; set; }

        public string Title { get; set; } = "";
    }
}
